using CALTAVIA.Network.Objects;
namespace CALTAVIA.Network.Messages {
	/// <summary>
	/// Data for BoostRemoved event.
	/// Event emitted when:(1) builtin level finished and the boost is lost
	/// (2) after a DiscardBoost request and the boost is lost<br/>
	/// Event receive testing from event: BoostRemoved
	/// </summary>
	public class BoostRemoved : GameEventMessage {
		
		/// <summary>
		/// Handlers should drop the local boost that has this Id.
		/// </summary>
		public BoostRemoved.EventData Data;
		
		public override string Key {
			get {
				return "BoostRemoved";
			}
		}
		
		public delegate void EventHandler(BoostRemoved data);
		
		public static event BoostRemoved.EventHandler OnEvent;
		
		public override void Execute() {
			// Guarded so that raising the event with no listeners does not throw.
			if ((BoostRemoved.OnEvent != null)) {
				BoostRemoved.OnEvent(this);
			}
		}
		
		public class EventData {
			
			public int Id;
		}
	}
}
