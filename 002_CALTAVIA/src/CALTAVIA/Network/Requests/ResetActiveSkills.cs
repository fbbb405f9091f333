/*
 * Resets active skills.
 */
namespace CALTAVIA.Network.Requests {
    public class ResetActiveSkills : AbstractRequest
    {
        public string action
        {
            get
            {
                return "activeSkillReset";
            }
        }

        public ResetActiveSkills(bool useCredits)
        {
            // When useCredits is false the key is omitted entirely, not sent as false.
            if(useCredits)
            {
                Params["useCredits"] = useCredits;
            }
        }
    }
}
