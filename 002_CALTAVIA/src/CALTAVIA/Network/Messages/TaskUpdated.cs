/*
 * Carries a task Id with a Speedup amount and a HelpId string; Execute passes the message to any
 * handlers on the static OnEvent.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
	public class TaskUpdated : GameEventMessage
	{
		public delegate void EventHandler(TaskUpdated data);
		public static event EventHandler OnEvent;

		public class EventData
		{
			public long Id;
			public long Speedup;
			public string HelpId;
		}
		public EventData Data;

		public override string Key { get { return "TaskUpdated"; } }

		public override void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent(this);
			}
		}
	}
}
