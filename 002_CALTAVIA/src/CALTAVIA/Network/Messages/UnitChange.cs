/*
 * Reports a user's unit change as int old and new values with a Timestamp; Execute raises the
 * static OnEvent with the message.
 */
using CALTAVIA.Network.Objects;
using Newtonsoft.Json;

namespace CALTAVIA.Network.Messages
{
	public class UnitChange : GameEventMessage
	{
		public delegate void EventHandler(UnitChange data);
		public static event EventHandler OnEvent;

		public class EventData
		{
			public long UserId;
			/// <summary>
			/// This Key is a data field, separate from the message's overridden Key property.
			/// </summary>
			public string Key;
			public int NewValue;
			public int OldValue;
			public long Timestamp;
		}
		public EventData Data;

		public override string Key { get { return "UnitChange"; } }

		public override void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent(this);
			}
		}
	}
}
