/*
 * Reports a user's upkeep moving from OldValue to NewValue as ints with a Timestamp; Execute
 * forwards the message to the static OnEvent handlers, if any.
 */
using CALTAVIA.Network.Objects;
using Newtonsoft.Json;

namespace CALTAVIA.Network.Messages
{
	public class UpkeepChange : GameEventMessage
	{
		public delegate void EventHandler(UpkeepChange data);
		public static event EventHandler OnEvent;

		public class EventData
		{
			public long UserId;
			public int NewValue;
			public int OldValue;
			public long Timestamp;
		}
		public EventData Data;

		public override string Key { get { return "UpkeepChange"; } }

		public override void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent(this);
			}
		}
	}
}
