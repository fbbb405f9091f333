/*
 * Carries a user's resource change and raises the static OnEvent when executed.
 */
using CALTAVIA.Network.Objects;
using Newtonsoft.Json;
using System;

namespace CALTAVIA.Network.Messages
{
	public class ResourceChange : GameEventMessage
	{
		public delegate void EventHandler(ResourceChange data);
		public static event EventHandler OnEvent;

		public class EventData
		{
			public long UserId;
			public string Resource;
			/// <summary>
			/// The JSON NewValue is read as a double. The float NewValue property is left out of
			/// JSON so the two don't clash, and it narrows the double, so 16777217 becomes
			/// 16777216.
			/// </summary>
			[JsonProperty(PropertyName = "NewValue")]
			public double NewDoubleValue;
			[JsonIgnore]
			public float NewValue { get { return Convert.ToSingle(NewDoubleValue); } }
			public float OldValue;
			public long Timestamp;
		}
		public EventData Data;

		public override string Key { get { return "ResourceChange"; } }

		public override void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent(this);
			}
		}
	}
}
