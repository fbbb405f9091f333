/*
 * Abstract base whose subclasses all share the Key "MapEvent"; MapEventType reports "unknown"
 * unless a subclass overrides it.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
	public abstract class MapEventMessage : GameEventMessage
	{
		public class MapEventData
		{
			public string Area;
			public object[] Values;
		}

		public override string Key { get { return "MapEvent"; } }
		public virtual string MapEventType { get { return "unknown"; } }
	}
}
