/*
 * Sends a purchase request for an item key and returns what Client.Send gives back.
 */
using CALTAVIA.Network;
using CALTAVIA.Network.Requests;
using CALTAVIA.Network.Objects;

public partial class GameApi
{
	public BuyItem BuyItem(string key)
	{
		return Client.Send(new BuyItem(key));
	}
}
