/*
 * Tracks GarnetecId from login and connect messages; IsGarnetecConnected is true whenever that id
 * is non-null. The file also sends connect and profile requests. A connect message stores the new
 * id and then passes the token to OnGarnetecConnect. A profile message forwards the id and email
 * to OnGarnetecProfile without storing them.
 */
using CALTAVIA.Network;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;
using UnityEngine;

public partial class GameApi : MonoBehaviour
{
	#region GarnetecId
	// State tracker
	public string GarnetecId
	{
		get;
		private set;
	}
	
	public bool IsGarnetecConnected
	{
		get {return GarnetecId != null;}
	}

	public event GenericHandler<string> OnGarnetecConnect;
	public event StringPropertyChangedHandler OnGarnetecProfile;

	// Login with token
	public CALTAVIA.Network.Requests.GarnetecConnect GarnetecConnect(string garnetecToken)
	{
		return Client.Send(new CALTAVIA.Network.Requests.GarnetecConnect(garnetecToken));
	}

	public CALTAVIA.Network.Requests.GarnetecProfile GetGarnetecProfile()
	{
		return Client.Send(new CALTAVIA.Network.Requests.GarnetecProfile());
	}
	
	// Bootup function
	private void StartFeatureGarnetecConnect()
	{
		CALTAVIA.Network.Messages.Login.OnEvent += delegate(CALTAVIA.Network.Messages.Login login)
		{
			// A null id from login leaves IsGarnetecConnected false.
			this.GarnetecId = login.Data.GarnetecId;
		};
		
		// First time gets us a token..
		CALTAVIA.Network.Messages.GarnetecConnect.OnEvent += delegate(CALTAVIA.Network.Messages.GarnetecConnect data)
		{
			// The id is assigned before the event fires, so handlers already see the connected
			// state.
			this.GarnetecId = data.Data.GarnetecId;

			if (this.OnGarnetecConnect != null)
				this.OnGarnetecConnect (data.Data.Token);
		};
		
		CALTAVIA.Network.Messages.GarnetecProfile.OnEvent += delegate(CALTAVIA.Network.Messages.GarnetecProfile data) 
		{
			if (this.OnGarnetecProfile != null)
			{
				// Profile data exists only in this event; no copy is kept on the class.
				this.OnGarnetecProfile(data.Data.Id, data.Data.Email);
			}
		};
	}
	#endregion
}
