/*
 * Reports that the troops Id tied to an Id changed and keeps the previous one in OldTroopsId;
 * Execute passes the message to any static OnEvent subscribers.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
	public class DispatchedChange : GameEventMessage
	{
		public delegate void EventHandler(DispatchedChange data);
		public static event EventHandler OnEvent;

		public class EventData
		{
			public long Id;
			public string TroopsId;
			public string OldTroopsId;
		}
		public EventData Data;

		public override string Key { get { return "DispatchedChange"; } }

		public override void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent(this);
			}
		}
	}
}
