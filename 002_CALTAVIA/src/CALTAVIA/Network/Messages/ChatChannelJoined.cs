using CALTAVIA.Network.Objects;
namespace CALTAVIA.Network.Messages {
	/// <summary>
	/// Data for ChatChannelJoined event.
	/// Event emitted when:after sucessful EnterChatChannel request<br/>
	/// Event receive testing from event: ChatChannelJoined
	/// </summary>
	public class ChatChannelJoined : GameEventMessage {
		
		public ChatChannelJoined.EventData Data;
		
		public override string Key {
			get {
				return "ChatChannelJoined";
			}
		}
		
		public delegate void EventHandler(ChatChannelJoined data);
		
		public static event ChatChannelJoined.EventHandler OnEvent;
		
		public override void Execute() {
			// The null check avoids throwing when nothing has subscribed.
			if ((ChatChannelJoined.OnEvent != null)) {
				ChatChannelJoined.OnEvent(this);
			}
		}
		
		public class EventData {
			
			public string Channel;
			
			public ChatMember Member;
			
			public long Time;
		}
	}
}
