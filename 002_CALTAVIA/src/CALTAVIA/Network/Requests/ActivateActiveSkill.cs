/*
 * Requests activating an active skill by key.
 */
namespace CALTAVIA.Network.Requests {
    public class ActivateActiveSkill : AbstractRequest
    {
        public string action
        {
            get
            {
                return "activeSkillActivate";
            }
        }

        public ActivateActiveSkill(string key, string arg)
        {
            Params["key"] = key;
            // When arg is null it is left out of Params entirely, rather than sent as null.
            if (arg != null)
            {
                Params["arg"] = arg;
            }
        }
    }
}
