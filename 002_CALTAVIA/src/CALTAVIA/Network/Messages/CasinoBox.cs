using CALTAVIA.Network.Objects;
namespace CALTAVIA.Network.Messages {
	/// <summary>
	/// Data for CasinoBox event.
	/// Event emitted when:(1) user opens a box
	/// (2) free spin is available<br/>
	/// Event receive testing from event: CasinoBox
	/// </summary>
	public class CasinoBox : GameEventMessage {
		
		/// <summary>
		/// HighStakes tells which of the two casino modes this box belongs to.
		/// </summary>
		public CasinoBox.EventData Data;
		
		public override string Key {
			get {
				return "CasinoBox";
			}
		}
		
		public delegate void EventHandler(CasinoBox data);
		
		public static event CasinoBox.EventHandler OnEvent;
		
		public override void Execute() {
			// A null event means no subscribers, and invoking it would throw.
			if ((CasinoBox.OnEvent != null)) {
				CasinoBox.OnEvent(this);
			}
		}
		
		public class EventData {
			
			public int Index;
			
			public long NextFreeSpin;
			
			/// <summary>
			/// Uses the BoxType from the Objects namespace, because this class shares its name.
			/// </summary>
			public CALTAVIA.Network.Objects.CasinoBox.BoxType Type;
			
			public bool HighStakes;
		}
	}
}
