using CALTAVIA.Network.Objects;
namespace CALTAVIA.Network.Messages {
	/// <summary>
	/// Data for BookmarksRemoved event.
	/// Event emitted when:(1) server removes bookmarks<br/>
	/// Event receive testing from event: BookmarksRemoved
	/// </summary>
	public class BookmarksRemoved : GameEventMessage {
		
		/// <summary>
		/// Lists the bookmarks removed; a client removing them locally should match on Id.
		/// </summary>
		public BookmarksRemoved.EventData Data;
		
		public override string Key {
			get {
				return "BookmarksRemoved";
			}
		}
		
		public delegate void EventHandler(BookmarksRemoved data);
		
		public static event BookmarksRemoved.EventHandler OnEvent;
		
		public override void Execute() {
			// Skipped when there are no subscribers, because invoking a null event throws.
			if ((BookmarksRemoved.OnEvent != null)) {
				BookmarksRemoved.OnEvent(this);
			}
		}
		
		public class EventData {
			
			public PlayerBookmark[] Bookmarks;
		}
	}
}
