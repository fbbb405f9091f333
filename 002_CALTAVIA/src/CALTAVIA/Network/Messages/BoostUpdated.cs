using CALTAVIA.Network.Objects;
namespace CALTAVIA.Network.Messages {
	/// <summary>
	/// Data for BoostUpdated event.
	/// Event emitted when:(1) player updates an existing boost
	/// (2) player logs in<br/>
	/// Event receive testing from event: BoostUpdated
	/// </summary>
	public class BoostUpdated : GameEventMessage {
		
		/// <summary>
		/// Partial update: only the end time and the dispatched building are sent, so other
		/// PlayerBoost fields stay as they were.
		/// </summary>
		public BoostUpdated.EventData Data;
		
		public override string Key {
			get {
				return "BoostUpdated";
			}
		}
		
		public delegate void EventHandler(BoostUpdated data);
		
		public static event BoostUpdated.EventHandler OnEvent;
		
		public override void Execute() {
			// A static event is null with no subscribers, so it is tested first.
			if ((BoostUpdated.OnEvent != null)) {
				BoostUpdated.OnEvent(this);
			}
		}
		
		public class EventData {
			
			public int Id;
			
			/// <summary>
			/// The same time unit as PlayerBoost.End.
			/// </summary>
			public long End;
			
			public string Dispatched;
		}
	}
}
