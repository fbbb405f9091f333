using CALTAVIA.Network.Objects;
namespace CALTAVIA.Network.Messages {
	/// <summary>
	/// Data for ChatChannelLeft event.
	/// Event emitted when:after sucessful LeaveChatChannel request<br/>
	/// Event receive testing from event: ChatChannelLeft
	/// </summary>
	public class ChatChannelLeft : GameEventMessage {
		
		public ChatChannelLeft.EventData Data;
		
		public override string Key {
			get {
				return "ChatChannelLeft";
			}
		}
		
		public delegate void EventHandler(ChatChannelLeft data);
		
		public static event ChatChannelLeft.EventHandler OnEvent;
		
		public override void Execute() {
			// The null check avoids invoking a missing handler list.
			if ((ChatChannelLeft.OnEvent != null)) {
				ChatChannelLeft.OnEvent(this);
			}
		}
		
		public class EventData {
			
			public string Channel;
			
			public ChatMember Member;
			
			public long Time;
		}
	}
}
