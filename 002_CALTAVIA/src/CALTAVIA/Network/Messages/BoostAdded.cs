using CALTAVIA.Network.Objects;
namespace CALTAVIA.Network.Messages {
	/// <summary>
	/// Data for BoostAdded event.
	/// Event emitted when:(1) player starts a new boost<br/>
	/// Event receive testing from event: BoostAdded
	/// </summary>
	public class BoostAdded : GameEventMessage {
		
		/// <summary>
		/// The full boost object, not a nested EventData.
		/// </summary>
		public PlayerBoost Data;
		
		public override string Key {
			get {
				return "BoostAdded";
			}
		}
		
		public delegate void EventHandler(BoostAdded data);
		
		public static event BoostAdded.EventHandler OnEvent;
		
		public override void Execute() {
			// Null until a handler is attached.
			if ((BoostAdded.OnEvent != null)) {
				BoostAdded.OnEvent(this);
			}
		}
	}
}
