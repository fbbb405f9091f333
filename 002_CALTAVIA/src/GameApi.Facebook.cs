using CALTAVIA.Network;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;
using UnityEngine;

public partial class GameApi : MonoBehaviour
{
	#region Facebook
	// State tracker
	public string FacebookId
	{
		get;
		private set;
	}
	
	public bool IsFacebookConnected
	{
		get {return FacebookId != null;}
	}
	
	public event StringPropertyChangedHandler OnFacebookConnected;
	
	// Login with token...
	public CALTAVIA.Network.Requests.FacebookConnect FacebookConnect(string accessToken)
	{
		return Client.Send(new CALTAVIA.Network.Requests.FacebookConnect(accessToken));
	}
	
	// Bootup function
	void StartFeatureFacebook()
	{
		// When we log in, cache the id
		CALTAVIA.Network.Messages.Login.OnEvent += delegate(CALTAVIA.Network.Messages.Login login)
		{
			FacebookId = login.Data.FacebookId;
		};
		
		// First time Facebook login gets us a token..
		CALTAVIA.Network.Messages.FacebookConnect.OnEvent += delegate(CALTAVIA.Network.Messages.FacebookConnect data)
		{
			// Wipe id if needed
			string fid = FacebookId;
			// fid keeps the previous id so listeners receive both old and new.
			if(FacebookId != data.Data.FacebookId)
				FacebookId = data.Data.FacebookId;

			// Save credentials in browser
			CredentialStorage_Facebook.SetFacebookCredentials(data.Data.Token);
			// Stores the chosen provider alongside the token.
			ClientPlatform.StorageSet("selected_provider", "Facebook");
			
			if(OnFacebookConnected != null)
				OnFacebookConnected(FacebookId, fid);
			
			// Also fire old style event
			fid = RecentCredentials;
			if(RecentCredentials != data.Data.Token)
				RecentCredentials = data.Data.Token;
			
			if(OnFacebookAccessToken != null)
				OnFacebookAccessToken(data.Data.Token, fid);
		};

		CALTAVIA.Network.Messages.FacebookDisconnect.OnEvent += delegate(CALTAVIA.Network.Messages.FacebookDisconnect data)
		{
			string fid = FacebookId;
			FacebookId = null;
			if(OnFacebookConnected != null)
				OnFacebookConnected(null, fid);
		};
	}
	#endregion
}
