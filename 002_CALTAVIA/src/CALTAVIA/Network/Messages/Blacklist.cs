/*
 * Server event "Blacklist" carrying blocked player ids, an Update flag, and entries of metadata
 * that each hold a name and a date. Json.NET fills Data when GameMessageFactory parses the
 * message. Execute then passes it to any handler on the static OnEvent.
 */
namespace CALTAVIA.Network.Messages
{
    public class Blacklist : GameEventMessage
    {
        public class BlockedMetaData
        {
            public long Date;
            public string Name;
        }

        public class EventData
        {
            public bool Update;
            public long[] Ids;
            public BlockedMetaData[] Meta;
        }

        public EventData Data;

        public delegate void EventHandler(Blacklist data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "Blacklist"; }
        }

        public override void Execute()
        {
            if (OnEvent != null)
            {
                OnEvent(this);
            }
        }
    }
}
