/*
 * Shows whether the player's account is linked to Garnetec and handles the result of a link. Start
 * hides the object when the FFCONNECT feature is off, but it still subscribes and sets the label.
 * When a connection arrives, the player id parsed from the game token picks the message: the same
 * id confirms the link, and a different id offers to switch to the recovered account.
 */
using UnityEngine;

public class UIManageGarnetecConnection : MonoBehaviour
{

	public UILabel StatusLabel;

	void Start()
	{
		if (!FFFeatures.IsFeatureEnabled(FFFeatures.FeatureType.FFCONNECT))
		{
			this.gameObject.SetActive(false);
		}
		GameApi.Instance.OnGarnetecConnect += OnGarnetecConnect;
		UpdateStatusLabel();
	}

	public void ShowDialog()
	{
		UISelectLoginProvider.ShowMain(null);
	}

	void UpdateStatusLabel()
	{
		if (GameApi.Instance.IsGarnetecConnected)
		{
			StatusLabel.text = GarnetecLocalization.GetFormattedValue("ui.garnetec.connected.label");
		}
		else
		{
			StatusLabel.text = GarnetecLocalization.GetFormattedValue("ui.garnetec.disconnected.label");
		}
	}

	void OnGarnetecConnect(string gameToken)
	{
		UpdateStatusLabel();
		if (GameApi.Instance.PlayerId == GameApi.ParsePlayerId(gameToken))
		{
			UISelectLoginProvider.ShowMessage(
					GarnetecLocalization.GetFormattedValue("ui.garnetec.connected.title"),
					GarnetecLocalization.GetFormattedValue("ui.garnetec.connected.body"),
					GarnetecLocalization.GetFormattedValue("ui.ffconnect.button.ok"),
					null,
					null);

		}
		else
		{
			UISelectLoginProvider.ShowMessage(
					GarnetecLocalization.GetFormattedValue("ui.garnetec.recovered.title"),
					GarnetecLocalization.GetFormattedValue("ui.garnetec.recovered.body"),
					GarnetecLocalization.GetFormattedValue("ui.ffconnect.button.ok"),
					null,
					(ok) =>
						 {
							 // switch to garnetec provider
							CredentialStorage_Garnetec.SetGarnetecCredentials(gameToken);
							// On OK, stores the token's credentials and selects the Garnetec
							// provider before sending quit to the client connection.
							ClientPlatform.StorageSet("selected_provider", CredentialStorage_Garnetec.DEFAULT_NAME);
							FindObjectOfType<FFClientConnection>().SendRaw("quit");
						 }
					);
		}
	}

	void OnDestroy()
	{
		GameApi.Instance.OnGarnetecConnect -= OnGarnetecConnect;

	}

}
