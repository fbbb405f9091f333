/*
 * Wraps a PlayerTask payload and, on Execute, hands itself to all handlers on the static OnEvent.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
	public class TaskAdded : GameEventMessage
	{
		public delegate void EventHandler(TaskAdded data);
		public static event EventHandler OnEvent;

		public PlayerTask Data;

		public override string Key { get { return "TaskAdded"; } }

		public override void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent(this);
			}
		}
	}
}
