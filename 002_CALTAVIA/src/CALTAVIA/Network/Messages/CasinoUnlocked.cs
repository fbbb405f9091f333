using CALTAVIA.Network.Objects;
namespace CALTAVIA.Network.Messages {
	/// <summary>
	/// Data for CasinoUnlocked event.
	/// Event emitted when:PVE level 5 - reached
	/// Event receive testing from event: CasinoUnlocked
	/// </summary>
	public class CasinoUnlocked : GameEventMessage {
		
		public CasinoUnlocked.EventData Data;
		
		public override string Key {
			get {
				return "CasinoUnlocked";
			}
		}
		
		public delegate void EventHandler(CasinoUnlocked data);
		
		public static event CasinoUnlocked.EventHandler OnEvent;
		
		public override void Execute() {
			// Guarded against having no subscribers.
			if ((CasinoUnlocked.OnEvent != null)) {
				CasinoUnlocked.OnEvent(this);
			}
		}
		
		/// <summary>
		/// Empty on purpose: the event itself is the signal.
		/// </summary>
		public class EventData {
		}
	}
}
