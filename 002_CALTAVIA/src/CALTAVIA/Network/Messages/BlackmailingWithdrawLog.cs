/*
 * Wraps a server-sent array of withdraw log records and, when Execute runs, passes the whole
 * message to every handler on the static OnEvent.
 */
using CALTAVIA.Network.Objects;
namespace CALTAVIA.Network.Messages {
	/// <summary>
	/// Data for BlackmailingWithdrawLog event.
	/// Event receive testing from event: BlackmailingWithdrawLog
	/// </summary>
	public class BlackmailingWithdrawLog : GameEventMessage {
		
		public BlackmailingLogRecord[] Data;
		
		public override string Key {
			get {
				return "BlackmailingWithdrawLog";
			}
		}
		
		public delegate void EventHandler(BlackmailingWithdrawLog data);
		
		public static event BlackmailingWithdrawLog.EventHandler OnEvent;
		
		public override void Execute() {
			// With no subscribers Execute does nothing and the message is dropped.
			if ((BlackmailingWithdrawLog.OnEvent != null)) {
				BlackmailingWithdrawLog.OnEvent(this);
			}
		}
	}
}
