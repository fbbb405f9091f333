/*
 * Message classes hold server payloads and, where they override Execute, pass themselves to a
 * static event of their own class so subscribers receive the typed message. GameMessage carries
 * the fields shared by every message and an Execute that does nothing. Error reports
 * MessageType.API, while GameEventMessage reports MessageType.EVENT and adds a Key string that
 * each event subclass overrides with its own name. Each subclass nests an EventData class for its
 * payload. Because the events are static, a handler attached to, say, Login.OnEvent runs for every
 * Login instance executed, not for one object.
 */
using System;
using System.Collections.Generic;

namespace CALTAVIA.Network.Messages
{
	public class GameMessage {

        /* Time of message received by server */
        public long ServerTime;

        /* Optional error message */
        public string error;
        public Dictionary<string, string> errorDetails;

        /// <summary>
        /// Exposed again as RequestId; no code in this file assigns it, so it stays 0 unless set
        /// elsewhere.
        /// </summary>
        public long messageCount;

        public GameMessage() {
        }

		/// <summary>
		/// Subclasses override this to classify the message; the base class and any subclass not
		/// overriding it report UNKNOWN.
		/// </summary>
		public virtual MessageType Type {
			get { return MessageType.UNKNOWN; }
		}

		/// <summary>
		/// Alias for messageCount with no storage of its own, so a message whose messageCount is 7
		/// reports RequestId 7.
		/// </summary>
		public long RequestId {
			get { return messageCount; }
		}

		/// <summary>
		/// Does nothing by default; a subclass that does not override it, such as Burp, is executed
		/// with no effect.
		/// </summary>
		public virtual void Execute() {
		}
	}

	public class Error : GameMessage {

		public string Action;

		public string Key;

		public Error() {
		}

		/// <summary>
		/// Each class declares its own nested EventHandler typed to itself, so subscribers get the
		/// concrete message without casting.
		/// </summary>
		public delegate void EventHandler(Error data);

		public static event EventHandler OnEvent;

		public override MessageType Type {
			get { return MessageType.API; }
		}

		public override void Execute() {
			// Raising a static event with no subscribers would throw NullReferenceException, hence
			// the check; with none attached the message is dropped.
			if (OnEvent != null) {
				OnEvent(this);
			}
		}
	}

	public class GameEventMessage : GameMessage {
		public GameEventMessage() {
		}

		public override MessageType Type {
			get { return MessageType.EVENT; }
		}

		//returns the correct message key for this event type (string needs to match message event)
		public virtual string Key {
			// Fallback for event subclasses that do not override Key.
			get { return "unknown"; }
		}
	}

	public class Pong : GameEventMessage {

        public EventData Data;

        public Pong() {
        }

		public delegate void EventHandler(Pong data);
		public static event EventHandler OnEvent;

        public class EventData
        {
            public long ClientTime;
			public EventData(){

			}
        }

		public override string Key {
			get { return "Pong"; }
		}

		public override void Execute() {
			if (OnEvent != null)
				OnEvent(this);
		}
	}

	/// <summary>
	/// Declares neither an event nor an Execute override, so its payload reaches no subscriber
	/// through Execute.
	/// </summary>
	public class Burp : GameEventMessage {

        public EventData Data;

        public Burp() {
        }

		public override string Key {
			get { return "Burp"; }
		}

		public class EventData
		{
			public string Sender;
			public string Message;
		}
	}
	public class AppsflyerEvent : GameEventMessage {


		public AppsflyerEvent() {
		}

		public delegate void EventHandler(AppsflyerEvent data);
		public static event EventHandler OnEvent;

		public EventData Data;
		public override string Key { get { return "AppsflyerEvent"; } }

		public class EventData
		{
			public string Key;
			public string Value;
		}

		public override void Execute() {
			if(OnEvent != null)
				OnEvent(this);
		}
	}

	public class Signup : GameEventMessage {

        public EventData Data;

		public Signup(){

		}

		public delegate void EventHandler(Signup data);

		public static event EventHandler OnEvent;

		public class EventData {
			public string Token;
		}

		public override string Key {
			get { return "Signup"; }
		}

		public override void Execute() {
			if (OnEvent != null)
				OnEvent(this);
		}
	}

	public class Login : GameEventMessage {

        public EventData Data;

		public Login() {
		}

		public delegate void EventHandler(Login data);
		public static event EventHandler OnEvent;

		public class EventData {
			public long UserId;
			public string UserName;

			public CALTAVIA.Network.Objects.PlayerStatus Status;
			public CALTAVIA.Network.Objects.PlayerCity City;
			public Dictionary<string, int> Inventory;
			public Dictionary<string, int> Units;
			public Dictionary<string, long> Cooldowns;
			public CALTAVIA.Network.Objects.HeroData Hero;

			public CALTAVIA.Network.Objects.AllianceStatus Alliance;

			public Dictionary<string, int> Research;

            public List<CALTAVIA.Network.Objects.PlayerBoost> Boosts;

            public string[] Dialogs;

            public string[] Story;

            public long NextFreeSpin;

            public long NextFreeSpinHs;

            public bool HighStakesUnlocked;

            public string FacebookId;

            public string GarnetecId;

            public string Region;

            public CALTAVIA.Network.Objects.RemoteWorldData[] RemoteWorlds;

            public string[] Features;

            public CALTAVIA.Network.Objects.WithdrawData Withdraw;

            public string[] Tags;
        }
		
		public override string Key {
			get { return "Login"; }
		}

		public override void Execute() {
			if (OnEvent != null)
				OnEvent(this);
		}
	}

	public class LoginComplete : GameEventMessage {
        public EventData Data;

        public LoginComplete() {
		}

		public delegate void EventHandler(LoginComplete data);
		public static event EventHandler OnEvent;

		public class EventData {
			public string ServerId;
			public string WorldName;
			public int WorldId;
		}

		public override string Key {
			get { return "LoginComplete"; }
		}

		public override void Execute() {
			if (OnEvent != null)
				OnEvent(this);
		}
	}

	public class ActionQueued : GameEventMessage {
        public EventData Data;

        public ActionQueued() {
		}

		public delegate void EventHandler(ActionQueued data);
		public static event EventHandler OnEvent;

		public class EventData {
			public string Name;
			/// <summary>
			/// Separate from the inherited long RequestId property, which comes from messageCount
			/// instead.
			/// </summary>
			public int RequestId;
			public int Position;
			public int Total;
			public double Rate;
		}

		public override string Key {
			get { return "ActionQueued"; }
		}

		public override void Execute() {
			if (OnEvent != null)
				OnEvent(this);
		}
	}

	public class ChangeServer : GameEventMessage {
        public EventData Data;

        public ChangeServer() {
		}

		public delegate void EventHandler(ChangeServer data);
		public static event EventHandler OnEvent;

		public class EventData {
			public string Host;
			public int Port;
		}

		public override string Key {
			get { return "ChangeServer"; }
		}

		/// <summary>
		/// Hands Host and Port to subscribers; acting on them is left to the handlers.
		/// </summary>
		public override void Execute() {
			if (OnEvent != null)
				OnEvent(this);
		}
	}
}
