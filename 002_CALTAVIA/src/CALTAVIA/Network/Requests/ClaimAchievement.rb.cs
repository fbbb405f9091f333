/*
 * Request that claims one achievement, sending its id under the achievementId parameter with the
 * achievementClaim action.
 */
using CALTAVIA.Network;
using CALTAVIA.Network.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CALTAVIA.Network.Requests
{
	public class ClaimAchievement : AbstractRequest
	{
		public ClaimAchievement(int achievementId)
		{
			Params["achievementId"] = achievementId;
		}
		public string action {
			get {
				return "achievementClaim";
			}
		}
	}
}
