namespace CALTAVIA.Network.Messages {
	/// <summary>
	/// Data for DialogChanged event.
	/// Event emitted when:(1) login since disconnected
	/// (2) acknowledgeDialog request<br/>
	/// Event receive testing from event: DialogChanged
	/// </summary>
	public class DialogChanged : GameEventMessage {
		
		/// <summary>
		/// Deleted tells whether the dialog was removed or only marked as acknowledged.
		/// </summary>
		public DialogChanged.EventData Data;
		
		public override string Key {
			get {
				return "DialogChanged";
			}
		}
		
		public delegate void EventHandler(DialogChanged data);
		
		public static event DialogChanged.EventHandler OnEvent;
		
		public override void Execute() {
			// Only raised when someone is subscribed.
			if ((DialogChanged.OnEvent != null)) {
				DialogChanged.OnEvent(this);
			}
		}
		
		public class EventData {
			
			public string Key;
			
			public bool Deleted;
		}
	}
}
