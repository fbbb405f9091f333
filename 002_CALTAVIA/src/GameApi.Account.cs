/*
 * Sends account requests through Client.Send and returns each one so callers can follow it: the
 * two disconnects, account deletion, vehicle renaming and an in-app purchase.
 */
using CALTAVIA.Network.Requests;

public partial class GameApi : UnityEngine.MonoBehaviour {

	public readonly int TutorialVersion = 2;

	public string StoreCurrency = "EUR";

	public CALTAVIA.Network.Requests.FacebookDisconnect FacebookDisconnect(string accessToken) {
		return Client.Send(new CALTAVIA.Network.Requests.FacebookDisconnect(accessToken));
	}

	public GarnetecDisconnect GarnetecDisconnect() {
		return Client.Send(new GarnetecDisconnect());
	}

	public RequestAccountDelete RequestAccountDelete() {
		return Client.Send(new RequestAccountDelete());
	}

	public RenameVehicle RenameVehicle(long vehicleId, string name) {
		return Client.Send(new RenameVehicle(vehicleId, name));
	}

	public IapGoogle Iap(TorriRio.Purchase purchase) {
		IapGoogle request = new IapGoogle();
		// The purchase fills the request's fields, so this must come before the send.
		purchase.PrepareServerPurchase(request);
		return Client.Send(request);
	}
}
