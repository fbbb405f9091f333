using CALTAVIA.Events;
using CALTAVIA.Network;
using CALTAVIA.Network.Exceptions;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Configuration;
using CALTAVIA.Network.Session;
using CALTAVIA.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CALTAVIA.Network.Requests
{
	public class ClaimAchievement : AbstractRequest
	{
		/// <summary>
		/// The id is sent as the achievementId parameter and is otherwise unchecked on the client.
		/// </summary>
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
