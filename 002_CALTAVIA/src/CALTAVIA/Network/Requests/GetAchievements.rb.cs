/*
 * Request with no parameters that asks for the achievement list through the achievementGet action.
 */
using CALTAVIA.Network;
using CALTAVIA.Network.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CALTAVIA.Network.Requests
{
	public class GetAchievements : AbstractRequest
	{
		public GetAchievements()
		{
		}
		public string action {
			get {
				return "achievementGet";
			}
		}
	}
}
