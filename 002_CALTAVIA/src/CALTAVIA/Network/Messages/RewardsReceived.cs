/*
 * Carries a reward Type, untyped Args and an array of RewardData; Execute passes the whole message
 * to the static OnEvent subscribers and does nothing if there are none.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
	public class RewardsReceived : GameEventMessage
	{
		public delegate void EventHandler(RewardsReceived data);
		public static event EventHandler OnEvent;

		public class EventData
		{
			public string Type;
			public object[] Args;
			public RewardData[] Rewards;
		}
		public EventData Data;

		public override string Key { get { return "RewardsReceived"; } }

		public override void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent(this);
			}
		}
	}
}
