/*
 * Holds just a task Id; Execute raises the static OnEvent, which all TaskRemoved instances share,
 * with this message.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
	public class TaskRemoved : GameEventMessage
	{
		public delegate void EventHandler(TaskRemoved data);
		public static event EventHandler OnEvent;

		public class EventData
		{
			public long Id;
		}
		public EventData Data;

		public override string Key { get { return "TaskRemoved"; } }

		public override void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent(this);
			}
		}
	}
}
