/*
 * Holds one page of alliance search results and forwards it to the static OnEvent subscribers when
 * Execute runs. Each result is an AllianceSearchRecord over a raw object array. Its typed
 * properties convert a fixed slot on every read, and its Get methods expose those same values
 * through IAllianceResult. More and Query travel alongside the items.
 */
namespace CALTAVIA.Network.Messages {
    using System.Collections.Generic;
    using CALTAVIA.Network.Objects;

    public class AllianceSearchResults : GameEventMessage
    {
        public override string Key
        {
            get
            {
                return "AllianceSearchResults";
            }
        }

        public delegate void EventHandler(AllianceSearchResults data);
        public static event EventHandler OnEvent;

        public class AllianceSearchRecord : IAllianceResult
        {
          /// <summary>
          /// Slot order is fixed: 0 Id, 1 Tag, 2 Name, 3 Power, 4 JoinMode, 5 Members. A shorter
          /// array throws when the missing slot is read.
          /// </summary>
          public object[] _v;

          public long Id
          {
            get
            {
              // Convert.ToInt64 accepts any boxed numeric type, so slot 0 may hold an int or a
              // double rather than a long.
              return System.Convert.ToInt64(_v[0]);
            }
          }

          public string Tag
          {
            get
            {
              return (string)_v[1];
            }
          }

          public string Name
          {
            get
            {
              return (string)_v[2];
            }
          }

          public long Power
          {
            get
            {
              return System.Convert.ToInt64(_v[3]);
            }
          }

          public JoinModeType JoinMode
          {
            get
            {
              // The slot is converted to int and then cast straight to JoinModeType.
              return (JoinModeType)System.Convert.ToInt32(_v[4]);
            }
          }

          public int Members
          {
            get
            {
              return System.Convert.ToInt32(_v[5]);
            }
          }

          public string GetDisplayName()
          {
            return Name;
          }

          public long GetPower()
          {
            return Power;
          }

          public int GetMembercount()
          {
            return Members;
          }

          public long GetId()
          {
            return Id;
          }

          public JoinModeType GetJoinMode()
          {
            return JoinMode;
          }
        }

        public class EventData
        {
            public bool More;
            public string Query;
            public List<AllianceSearchRecord> Items;
        }

        public EventData Data;

        public override void Execute()
        {
            if (OnEvent != null)
            {
                OnEvent(this);
            }
        }
    }
}
