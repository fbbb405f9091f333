/*
 * Carries an add, update or remove of one ActiveSkill and passes the whole message to the static
 * OnEvent subscribers when Execute runs; nothing is raised if no handler is subscribed.
 */
namespace CALTAVIA.Network.Messages {
	using CALTAVIA.Network.Objects;

    public class ActiveSkillUpdate : GameEventMessage
    {
        public override string Key
        {
            get
            {
                return "ActiveSkillUpdate";
            }
        }

        public delegate void EventHandler(ActiveSkillUpdate data);
        public static event EventHandler OnEvent;

        /// <summary>
        /// Tells subscribers whether Skill is new, changed or dropped.
        /// </summary>
        public enum ActionType
        {
            add,
            update,
            remove
        }

        public class EventData
        {
            public ActionType Action;
            public ActiveSkill Skill;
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
