using CALTAVIA.Network.Objects;
namespace CALTAVIA.Network.Messages {
	/// <summary>
	/// Data for BlackmailingTaxUpdated event.
	/// Event emitted when: owner of the Blackmailing Alliance sets its TAX<br/>
	/// Event receive testing from event: BlackmailingTaxUpdated
	/// </summary>
	public class BlackmailingTaxUpdated : GameEventMessage {
		
		/// <summary>
		/// Carries only the new tax value set by the alliance owner.
		/// </summary>
		public BlackmailingTaxUpdated.EventData Data;
		
		public override string Key {
			get {
				return "BlackmailingTaxUpdated";
			}
		}
		
		public delegate void EventHandler(BlackmailingTaxUpdated data);
		
		public static event BlackmailingTaxUpdated.EventHandler OnEvent;
		
		public override void Execute() {
			// The event stays null until a handler is attached, so it is checked before the call.
			if ((BlackmailingTaxUpdated.OnEvent != null)) {
				BlackmailingTaxUpdated.OnEvent(this);
			}
		}
		
		public class EventData {
			
			public int Tax;
		}
	}
}
