/*
 * Reports a user's power moving from OldValue to NewValue at a Timestamp, all as long values;
 * Execute raises the static OnEvent with the message.
 */
using CALTAVIA.Network.Objects;
using Newtonsoft.Json;

namespace CALTAVIA.Network.Messages
{
	public class PowerChange : GameEventMessage
	{
		public delegate void EventHandler(PowerChange data);
		public static event EventHandler OnEvent;

		public class EventData
		{
			public long UserId;
			public long NewValue;
			public long OldValue;
			public long Timestamp;
		}
		public EventData Data;

		public override string Key { get { return "PowerChange"; } }

		public override void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent(this);
			}
		}
	}
}
