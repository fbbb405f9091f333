using CALTAVIA.Network.Objects;
namespace CALTAVIA.Network.Messages {
	/// <summary>
	/// Data for BookmarksAdded event.
	/// Event emitted when:(1) server adds bookmarks
	/// (2) player logs in<br/>
	/// Event receive testing from event: BookmarksAdded
	/// </summary>
	public class BookmarksAdded : GameEventMessage {
		
		/// <summary>
		/// Sent both on login and when the server adds bookmarks, so handlers should merge entries
		/// by id rather than append them blindly.
		/// </summary>
		public BookmarksAdded.EventData Data;
		
		public override string Key {
			get {
				return "BookmarksAdded";
			}
		}
		
		public delegate void EventHandler(BookmarksAdded data);
		
		public static event BookmarksAdded.EventHandler OnEvent;
		
		public override void Execute() {
			// Raising a static event without subscribers would throw, hence the null test.
			if ((BookmarksAdded.OnEvent != null)) {
				BookmarksAdded.OnEvent(this);
			}
		}
		
		public class EventData {
			
			public PlayerBookmark[] Bookmarks;
		}
	}
}
