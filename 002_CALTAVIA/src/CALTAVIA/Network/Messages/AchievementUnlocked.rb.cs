/*
 * Server push message announcing an unlocked achievement; Execute hands the message itself to
 * every subscriber of the static OnEvent, so listeners read the payload from Data.
 */
using System;
using CALTAVIA.Network;
using CALTAVIA.Network.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CALTAVIA.Network.Messages
{
	public class AchievementUnlocked : GameEventMessage
	{
		public class EventData
		{
			public int Id;
			public string Category;
			public string Key;
			public string Type;
			public int Value;
		}

		public delegate void EventHandler (AchievementUnlocked data);
		static public event EventHandler OnEvent;
		public EventData Data;
		public AchievementUnlocked()
		{
		}
		public override string Key {
			get {
				return "AchievementUnlocked";
			}
		}
		public override void Execute()
		{
			if (OnEvent != null) {
				OnEvent (this);
			}
		}
	}
}
