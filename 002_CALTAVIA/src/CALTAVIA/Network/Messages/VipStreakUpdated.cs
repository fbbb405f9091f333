/*
 * Delivers a VIP streak change game event through the static OnEvent; its data holds the old and
 * new integer values.
 */
using System;

namespace CALTAVIA.Network.Messages
{
	public class VipStreakUpdated : GameEventMessage
	{
		public EventData Data;

		public static event EventHandler OnEvent;

		public override string Key {
			get {
				return "VipStreakUpdated";
			}
		}

		public override void Execute ()
		{
			if (OnEvent != null)
				OnEvent (this);
		}

		public class EventData
		{
			public int NewValue;
			public int OldValue;
		}

		public delegate void EventHandler(VipStreakUpdated data);
	}
}
