/*
 * Request type for the daily login call, whose action is fixed to "dailyLogin".
 */
namespace CALTAVIA.Network.Requests
{
	public class DailyLogin : AbstractRequest
	{
        
		public DailyLogin ()
		{
		}

		public string action {
			get {
				return "dailyLogin";
			}
		}


	}
}
