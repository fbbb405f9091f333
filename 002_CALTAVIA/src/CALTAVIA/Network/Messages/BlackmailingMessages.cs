/*
 * Defines the blackmailing event messages. Each class pairs a payload field named Data with a
 * fixed Key string and a static OnEvent event. Execute passes the message instance itself to every
 * handler subscribed to that class's event, so listeners read the payload from the object they
 * receive. Because the events are static, one subscription serves all instances of a class and
 * stays until it is removed.
 */
using System;
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages {
    // ==================== Blackmailing count. ====================

    public class BlackmailingCount : GameEventMessage {
        
        /// <summary>
        /// Payload shape for BlackmailingCount; handlers read it through the Data field.
        /// </summary>
        public class EventData {
            public int Count;
            public long T;
        }

        public EventData Data;
        
        public delegate void EventHandler(BlackmailingCount data);
        /// <summary>
        /// Static, so a handler added here receives every BlackmailingCount executed afterwards,
        /// whichever instance runs, until it is removed with -=.
        /// </summary>
        public static event EventHandler OnEvent;
        
        /// <summary>
        /// Each class in this file returns its own class name as its Key.
        /// </summary>
        public override string Key { 
            get { return "BlackmailingCount"; }
        }

        public override void Execute() {
            // The null check makes Execute a no-op when nothing is subscribed, where invoking a
            // null delegate would throw.
            if (OnEvent != null) OnEvent(this);
        }
    }
    

    // ==================== Relations updated. ====================
    
    public class BlackmailingRelationsUpdated : GameEventMessage {

        public class EventData {

            public long AllianceId;
            /// <summary>
            /// Handlers receive this array as the message holds it; nothing here checks it for null
            /// or empty.
            /// </summary>
            public long[] Ids;
        }

        public EventData Data;
        
        public delegate void EventHandler(BlackmailingRelationsUpdated data);
        public static event EventHandler OnEvent;
        
        public override string Key { 
            get { return "BlackmailingRelationsUpdated"; }
        }

        public override void Execute() {
            if (OnEvent != null) OnEvent(this);
        }
    }
    
    // ==================== Relations. ====================
    
    public class BlackmailingRelations : GameEventMessage {
        
        /// <summary>
        /// Here Data is the array itself, with no EventData wrapper as in the count and
        /// relations-updated messages.
        /// </summary>
        public BlackmailingRelation[] Data;
        
        public delegate void EventHandler(BlackmailingRelations data);
        public static event EventHandler OnEvent;
        
        public override string Key { 
            get { return "BlackmailingRelations"; }
        }

        public override void Execute() {
            if (OnEvent != null) OnEvent(this);
        }
    }
    
    // ==================== Funds. ====================
    
    public class BlackmailingFunds : GameEventMessage {
        
        /// <summary>
        /// Data is a bare array of longs, and no type here names its entries.
        /// </summary>
        public long[] Data;
        
        public delegate void EventHandler(BlackmailingFunds data);
        public static event EventHandler OnEvent;
        
        public override string Key { 
            get { return "BlackmailingFunds"; }
        }

        public override void Execute() {
            if (OnEvent != null) OnEvent(this);
        }
    }
    
    // ==================== Withdrawal made. ====================
    
    public class BlackmailingWithdraw : GameEventMessage {
        
        public class EventData {
            public int Amt;
            public long Rst;
        }

        public EventData Data;
        
        public delegate void EventHandler(BlackmailingWithdraw data);
        public static event EventHandler OnEvent;
        
        public override string Key { 
            get { return "BlackmailingWithdraw"; }
        }

        public override void Execute() {
            if (OnEvent != null) OnEvent(this);
        }
    }

    // ==================== Deposit log. ====================
    
    public class BlackmailingDepositLog : GameEventMessage {
        
        public class EventData {
            /// <summary>
            /// Incoming travels with Log so a handler can tell which log the records belong to.
            /// </summary>
            public bool Incoming;
            public BlackmailingLogRecord[] Log;
        }

        public EventData Data;
        
        public delegate void EventHandler(BlackmailingDepositLog data);
        public static event EventHandler OnEvent;
        
        public override string Key { 
            get { return "BlackmailingDepositLog"; }
        }

        public override void Execute() {
            if (OnEvent != null) OnEvent(this);
        }
    }
}
