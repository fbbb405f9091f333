/*
 * Carries old and new loyalty values with a Timestamp but no user Id; Execute invokes the static
 * OnEvent with this message when any handler is attached.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
	public class LoyaltyUpdated : GameEventMessage
	{
		public delegate void EventHandler(LoyaltyUpdated data);
		public static event EventHandler OnEvent;

		public class EventData
		{
			public int NewValue;
			public int OldValue;
			public long Timestamp;
		}
		public EventData Data;

		public override string Key { get { return "LoyaltyUpdated"; } }

		public override void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent(this);
			}
		}
	}
}
