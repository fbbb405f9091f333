/*
 * Carries a player's profile, alliance, power and guest capacity, and Execute forwards it to the
 * static OnEvent handlers; a static helper logs how many handlers are attached.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
	public class PlayerInfo : GameEventMessage
	{
        public delegate void EventHandler(PlayerInfo data);
        public static event EventHandler OnEvent;
        
        public class EventData
        {
            public long Id;
            public long AllianceId;
            public string Name;
            public string AllianceName;
            public long Power;
            public long GuestCapacity;
            public long GuestCapacityMax;
            public int WorldId;

            /// <summary>
            /// True only when WorldId is set, the GameApi city world equals its current world, and
            /// WorldId differs from that world; WorldId 5 with both API values at 3 gives true, and
            /// WorldId 0 always gives false.
            /// </summary>
            public bool IsIntruder()
            {
                return WorldId != 0
                    && GameApi.Instance.CityWorldId == GameApi.Instance.WorldId
                    && WorldId != GameApi.Instance.WorldId;
            }
        }
        public EventData Data;

        public override string Key { get { return "PlayerInfo"; } }

        public static void LogEventHandlerCount()
        {
            // Counts subscribers from the invocation list, using 0 when none are attached.
            int handlerCount = OnEvent != null ? OnEvent.GetInvocationList().Length : 0;
            DisableLogging.Logger.LogWarning("EVENT HANDLERS: " + handlerCount);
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
