/*
 * Unlocks the active skill identified by the key sent under "key".
 */
namespace CALTAVIA.Network.Requests {
    public class UnlockActiveSkill : AbstractRequest
    {
        public string action
        {
            get
            {
                return "activeSkillUnlock";
            }
        }

        public UnlockActiveSkill(string key)
        {
            Params["key"] = key;
        }
    }
}
