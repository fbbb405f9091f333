/*
 * Holds only a building Id; Execute hands the whole message to the static OnEvent subscribers and
 * does nothing when there are none.
 */
using CALTAVIA.Network.Objects;
using Newtonsoft.Json;

namespace CALTAVIA.Network.Messages
{
	public class BuildingRemoved : GameEventMessage
	{
		public delegate void EventHandler(BuildingRemoved data);
		public static event EventHandler OnEvent;

		public class EventData
		{
			public long Id;
		}
		public EventData Data;

		public override string Key { get { return "BuildingRemoved"; } }

		public override void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent(this);
			}
		}
	}
}
