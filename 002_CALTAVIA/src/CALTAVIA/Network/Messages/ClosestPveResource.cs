using CALTAVIA.Network.Objects;
namespace CALTAVIA.Network.Messages {
	/// <summary>
	/// Data for ClosestPveResource event.
	/// Event emitted when:(1) server received pve take_me_to_closest_empty_rss_field action<br/>
	/// Event receive testing from event: ClosestPveResource
	/// </summary>
	public class ClosestPveResource : GameEventMessage {
		
		/// <summary>
		/// Only map coordinates come back, with no world id.
		/// </summary>
		public ClosestPveResource.EventData Data;
		
		public override string Key {
			get {
				return "ClosestPveResource";
			}
		}
		
		public delegate void EventHandler(ClosestPveResource data);
		
		public static event ClosestPveResource.EventHandler OnEvent;
		
		public override void Execute() {
			// Guarded because the static event is null when no one listens.
			if ((ClosestPveResource.OnEvent != null)) {
				ClosestPveResource.OnEvent(this);
			}
		}
		
		/// <summary>
		/// The target field coordinates returned for the earlier request.
		/// </summary>
		public class EventData {
			
			public int X;
			
			public int Y;
		}
	}
}
