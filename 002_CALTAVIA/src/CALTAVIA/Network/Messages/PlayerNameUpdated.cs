/*
 * Carries a player's old and new name strings; Execute hands the message to the static OnEvent
 * handlers, and nothing happens when none are subscribed.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
	public class PlayerNameUpdated : GameEventMessage
	{
		public delegate void EventHandler(PlayerNameUpdated data);
		public static event EventHandler OnEvent;

		public class EventData
		{
			public string OldValue;
			public string NewValue;
		}
		public EventData Data;

		public override string Key { get { return "PlayerNameUpdated"; } }

		public override void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent(this);
			}
		}
	}
}
