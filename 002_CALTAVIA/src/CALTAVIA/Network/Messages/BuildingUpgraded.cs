/*
 * Reports a building Id with its Level; Execute raises the static OnEvent with this message, and
 * that event is shared by every instance.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
	public class BuildingUpgraded : GameEventMessage
	{
		public delegate void EventHandler(BuildingUpgraded data);
		public static event EventHandler OnEvent;

		public class EventData
		{
			public long Id;
			public int Level;
		}
		public EventData Data;

		public override string Key { get { return "BuildingUpgraded"; } }

		public override void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent(this);
			}
		}
	}
}
