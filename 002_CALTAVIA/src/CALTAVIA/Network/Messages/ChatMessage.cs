/*
 * Holds one chat line for a channel, with its sender, text and time, and Execute forwards the
 * message to the handlers on the static OnEvent.
 */
using CALTAVIA.Network.Objects;
namespace CALTAVIA.Network.Messages {
	/// <summary>
	/// Event receive testing from event: ChatMessage
	/// </summary>
	public class ChatMessage : GameEventMessage {
		
		public ChatMessage.EventData Data;
		
		public override string Key {
			get {
				return "ChatMessage";
			}
		}
		
		public delegate void EventHandler(ChatMessage data);
		
		public static event ChatMessage.EventHandler OnEvent;
		
		public override void Execute() {
			// The null check skips the call when nobody has subscribed.
			if ((ChatMessage.OnEvent != null)) {
				ChatMessage.OnEvent(this);
			}
		}
		
		public class EventData {
			
			public string Channel;
			
			public ChatMember Member;
			
			public string Message;
			
			public long Time;
		}
	}
}
