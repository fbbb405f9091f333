/*
 * Carries a Shield value and a Holiday flag; Execute invokes the static OnEvent with this message
 * when at least one handler is subscribed.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
	public class ShieldUpdated : GameEventMessage
	{
		public delegate void EventHandler(ShieldUpdated data);
		public static event EventHandler OnEvent;

		public class EventData
		{
			public long Shield;
			public bool Holiday;
		}
		public EventData Data;

		public override string Key { get { return "ShieldUpdated"; } }

		public override void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent(this);
			}
		}
	}
}
