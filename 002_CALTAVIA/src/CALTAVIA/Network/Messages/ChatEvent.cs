using CALTAVIA.Network.Objects;
namespace CALTAVIA.Network.Messages {
	/// <summary>
	/// Data for ChatEvent event.
	/// Event emitted when:(1) Rally is created
	/// (2) Rally starts
	/// (3) Alliance member wants info about own attacked base<br/>
	/// Event receive testing from event: ChatEvent
	/// </summary>
	public class ChatEvent : GameEventMessage {
		
		public ChatEvent.EventData Data;
		
		public override string Key {
			get {
				return "ChatEvent";
			}
		}
		
		public delegate void EventHandler(ChatEvent data);
		
		public static event ChatEvent.EventHandler OnEvent;
		
		public override void Execute() {
			if ((ChatEvent.OnEvent != null)) {
				ChatEvent.OnEvent(this);
			}
		}
		
		public class EventData {
			
			public string Channel;
			
			public string Event;
			
			/// <summary>
			/// Positional values whose meaning depends on Event, and they may be of mixed types.
			/// </summary>
			public object[] Values;
			
			public long Time;
		}
	}
}
