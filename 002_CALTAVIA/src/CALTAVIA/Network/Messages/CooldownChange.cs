/*
 * Carries a user's cooldown change as old and new long values under a Key, with a Timestamp;
 * Execute forwards the message to the static OnEvent subscribers.
 */
using CALTAVIA.Network.Objects;
using Newtonsoft.Json;

namespace CALTAVIA.Network.Messages
{
	public class CooldownChange : GameEventMessage
	{
		public delegate void EventHandler(CooldownChange data);
		public static event EventHandler OnEvent;

		public class EventData
		{
			public long UserId;
			/// <summary>
			/// This Key is a data field, separate from the message's overridden Key property.
			/// </summary>
			public string Key;
			public long NewValue;
			public long OldValue;
			public long Timestamp;
		}
		public EventData Data;

		public override string Key { get { return "CooldownChange"; } }

		public override void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent(this);
			}
		}
	}
}
