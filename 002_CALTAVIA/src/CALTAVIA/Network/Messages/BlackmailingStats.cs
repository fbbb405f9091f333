using CALTAVIA.Network.Objects;
namespace CALTAVIA.Network.Messages {
	/// <summary>
	/// Data for BlackmailingStats event.
	/// Event emitted when:(1) player sign in
	/// (2) player deposits / withdraws rss<br/>
	/// Event receive testing from event: BlackmailingStats
	/// </summary>
	public class BlackmailingStats : GameEventMessage {
		
		/// <summary>
		/// Holds both directions of the stats, each as its own record.
		/// </summary>
		public BlackmailingStats.EventData Data;
		
		public override string Key {
			get {
				return "BlackmailingStats";
			}
		}
		
		public delegate void EventHandler(BlackmailingStats data);
		
		public static event BlackmailingStats.EventHandler OnEvent;
		
		public override void Execute() {
			// A null check is needed because the event stays null until a handler subscribes.
			if ((BlackmailingStats.OnEvent != null)) {
				BlackmailingStats.OnEvent(this);
			}
		}
		
		public class EventData {
			
			/// <summary>
			/// Stats for resources deposited in.
			/// </summary>
			public BlackmailingStatsRecord In;
			
			/// <summary>
			/// Stats for resources withdrawn out.
			/// </summary>
			public BlackmailingStatsRecord Out;
		}
	}
}
