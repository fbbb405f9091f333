/*
 * Carries a PlayerBuilding payload and, when executed, passes itself to every handler subscribed
 * to the static OnEvent.
 */
using CALTAVIA.Network.Objects;
using Newtonsoft.Json;

namespace CALTAVIA.Network.Messages
{
	public class BuildingCreated : GameEventMessage
	{
		public delegate void EventHandler(BuildingCreated data);
		public static event EventHandler OnEvent;

		public PlayerBuilding Data;

		public override string Key { get { return "BuildingCreated"; } }

		public override void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent(this);
			}
		}
	}
}
