/*
 * Defines the invitation and alliance event messages, using the same pattern as the blackmailing
 * messages: Data carries the payload, Key names the message, and Execute raises a static per-class
 * OnEvent with the instance. Most payloads are small nested EventData classes, while
 * InvitationData and AllianceGiftReceived reuse the object types. SuggestedAlliances also turns
 * its raw row arrays into typed SuggestedAlliance values on demand through Suggestions, which are
 * read through the IAllianceResult getters.
 */
using System;
using System.Collections.Generic;
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages {
    // ==================== Invitation received ====================

    public class InvitationReceived : GameEventMessage {
        
        public class EventData {
            public string Id;
            public string SenderName;
            public string AllianceName;
        }
        
        public EventData Data;
        
        public delegate void EventHandler(InvitationReceived data);
        /// <summary>
        /// Static, so every InvitationReceived instance raises the same handler list.
        /// </summary>
        public static event EventHandler OnEvent;
        
        public override string Key { 
            get { return "InvitationReceived"; }
        }

        public override void Execute() {
            if (OnEvent != null) OnEvent(this);
        }
    }

    // ==================== Invitation removed ====================

    public class InvitationRemoved : GameEventMessage {
        
        public class EventData {
            public string Id;
        }
        
        /// <summary>
        /// Only the Id is carried, so handlers must match it against invitations they already hold.
        /// </summary>
        public EventData Data;
        
        public delegate void EventHandler(InvitationRemoved data);
        public static event EventHandler OnEvent;
        
        public override string Key { 
            get { return "InvitationRemoved"; }
        }

        public override void Execute() {
            if (OnEvent != null) OnEvent(this);
        }
    }

    // ==================== Updated invitation count ====================

    public class InvitationCount : GameEventMessage {

        public class EventData {
            public int Count;
        }

        public EventData Data;
        
        public delegate void EventHandler(InvitationCount data);
        public static event EventHandler OnEvent;
        
        public override string Key { 
            get { return "InvitationCount"; }
        }

        public override void Execute() {
            if (OnEvent != null) OnEvent(this);
        }
    }
    
    // ==================== Invitation data. ====================
    
    public class InvitationData : GameEventMessage {
        
        /// <summary>
        /// Fully qualified because the enclosing class is also named InvitationData and would
        /// otherwise shadow the object type.
        /// </summary>
        public CALTAVIA.Network.Objects.InvitationData Data; 

        public delegate void EventHandler(InvitationData data);
        public static event EventHandler OnEvent;

        public override string Key { 
            get { return "InvitationData"; }
        }
        
        public override void Execute() {
		    // With no subscribers the message is simply dropped.
		    if (OnEvent != null) OnEvent(this);
        }
    }

    // ==================== Invitation was read event. ====================

    public class InvitationRead : GameEventMessage {

        public class EventData {
            public string Id;
            public long Read;
        }

        public EventData Data;
        
        public delegate void EventHandler(InvitationRead data);
        public static event EventHandler OnEvent;
        
        public override string Key { 
            get { return "InvitationRead"; }
        }

        public override void Execute() {
            if (OnEvent != null) OnEvent(this);
        }
    }
    
    // ==================== Gift count. ====================
    
    public class AllianceGiftCount : GameEventMessage {
        
        public class EventData {
            public int Count;
        }
        
        public EventData Data;
        
        public delegate void EventHandler(AllianceGiftCount data);
        public static event EventHandler OnEvent;
        
        public override string Key { 
            get { return "AllianceGiftCount"; }
        }

        public override void Execute() {
            if (OnEvent != null) OnEvent(this);
        }
    }
    
    // ==================== Recieved an alliance gift. ====================
    
    public class AllianceGiftReceived : GameEventMessage {

        public AllianceGiftData Data;
        
        public delegate void EventHandler(AllianceGiftReceived data);
        public static event EventHandler OnEvent;
        
        public override string Key { 
            get { return "AllianceGiftReceived"; }
        }

        public override void Execute() {
            if (OnEvent != null) OnEvent(this);
        }
    }
    
    // ==================== Gift(s) removed. ====================
    
    public class AllianceGiftRemoved : GameEventMessage {

        public class EventData {
            /// <summary>
            /// Several gifts can be removed in one message, so handlers should remove every listed
            /// Id.
            /// </summary>
            public string[] Ids;
        }
        
        public EventData Data;
        
        public delegate void EventHandler(AllianceGiftRemoved data);
        public static event EventHandler OnEvent;
        
        public override string Key { 
            get { return "AllianceGiftRemoved"; }
        }

        public override void Execute() {
            if (OnEvent != null) OnEvent(this);
        }
    }
    
    // ==================== Gift level. ====================
    
    public class AllianceGiftLevel : GameEventMessage {

        public class EventData {
            public int Level;
            public long Points;
            public long Next;
        }

        public EventData Data;
        
        public delegate void EventHandler(AllianceGiftLevel data);
        public static event EventHandler OnEvent;
        
        public override string Key { 
            get { return "AllianceGiftLevel"; }
        }

        public override void Execute() {
            if (OnEvent != null) OnEvent(this);
        }
    }
    
    // ==================== Alliance Store. ====================
    
    public class AllianceStore : GameEventMessage {

        public class EventData {
            public int Coins;
            /// <summary>
            /// Items maps string keys to integer counts; a null dictionary reaches handlers
            /// unchanged.
            /// </summary>
            public Dictionary<string,int> Items;
        }
        
        public EventData Data;
        
        public delegate void EventHandler(AllianceStore data);
        public static event EventHandler OnEvent;
        
        public override string Key { 
            get { return "AllianceStore"; }
        }

        public override void Execute() {
            if (OnEvent != null) OnEvent(this);
        }
    }
    
    // ==================== Suggested alliances. ====================
    
    public class SuggestedAlliances : GameEventMessage {

        public class EventData {
            /// <summary>
            /// Each inner array is one untyped row, read by position in Suggestions.
            /// </summary>
            public Object[][] Results;
        }

        /// <summary>
        /// Adapts a decoded row to IAllianceResult so suggested alliances can be handled like other
        /// alliance results.
        /// </summary>
        public class SuggestedAlliance : IAllianceResult {
            /// <summary>
            /// Zero-based position of the row in Results, set by Suggestions.
            /// </summary>
            public int Position;
            public long Id;
            public string Tag;
            public string Name;
            public long Power;
            public int Members;
            
            public string GetDisplayName() {
                return Name;
            }

            public long GetPower() {
                return Power;
            }

            public int GetMembercount() {
                return Members;
            }
            
            public long GetId() {
                return Id;
            }
            
            public JoinModeType GetJoinMode() {
                // Always OPEN; no join mode is read from the row.
                return JoinModeType.OPEN;
            }
        }
        
        public EventData Data;

        /// <summary>
        /// An iterator, so rows are converted lazily, one per MoveNext. Each new enumeration
        /// restarts Position at 0, and any failure surfaces while enumerating, not when Suggestions
        /// is called.
        /// </summary>
        public IEnumerable<SuggestedAlliance> Suggestions() {
            int i = 0;
            // A null Data or Results throws on the first MoveNext, not here.
            foreach (Object[] raw in Data.Results) {
                // Row order is Id, Tag, Name, Power, Members; Convert accepts any numeric type,
                // for example a row {7, "AB", "Alpha", 1500.0, 20} yields Id 7, Power 1500 and
                // Members 20, at Position 0 if it comes first. A non-string tag or name throws
                // InvalidCastException, and a row with fewer than five entries throws
                // IndexOutOfRangeException.
                yield return new SuggestedAlliance {
                    Position = i++,
                    Id = Convert.ToInt64(raw[0]),
                    Tag = (string)raw[1],
                    Name = (string)raw[2],
                    Power = Convert.ToInt64(raw[3]),
                    Members = Convert.ToInt32(raw[4])
                };
            }
        }
        
        public delegate void EventHandler(SuggestedAlliances data);
        public static event EventHandler OnEvent;
        
        public override string Key { 
            get { return "SuggestedAlliances"; }
        }

        public override void Execute() {
            if (OnEvent != null) OnEvent(this);
        }
    }
}
