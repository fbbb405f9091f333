/*
 * Announces a player with an Id, a name, a PlayerStatus and an online flag; Execute passes the
 * message to every handler on the static OnEvent, which all instances share.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
	public class PlayerAdded : GameEventMessage
	{
		public delegate void EventHandler(PlayerAdded data);
		public static event EventHandler OnEvent;

		public class EventData
		{
			public long UserId;
			public string UserName;
			public PlayerStatus Status;
			public bool Online;
		}
		public EventData Data;

		public override string Key { get { return "PlayerAdded"; } }

		public override void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent(this);
			}
		}
	}
}
