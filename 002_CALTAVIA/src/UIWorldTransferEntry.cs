/*
 * Shows one row in the world-transfer list, one row per world. The button is enabled only if the
 * world passes every check, and its confirm path can request a teleport. Initialize must run
 * before InitiateTransfer, because the confirm step reads the stored CurrentWorld.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;

public class UIWorldTransferEntry : MonoBehaviour
{
	public UILabel LabelName;
	public UISprite IndicatorSprite;
	public UILabel PopulationLabel;

	public UIButton TransferButton;
	public UILabel TransferButtonText;

	public WorldStatus CurrentWorld;

	long age;

	public void Initialize(WorldStatus world)
	{
		CurrentWorld = world;
		// Works out the world's age in whole days, treating both times as milliseconds. Integer
		// division drops the remainder, so 172,800,000 ms gives 2 and 1.9 days gives 1.
		this.age = (GameApi.Instance.GetServerTime() - world.Created) / (1000 * 60 * 60 * 24);
		LabelName.text = world.Name;
		PopulationLabel.text = GarnetecLocalization.GetFormattedValue("ui.world_population", new object[]{ string.Format("{0:0.0}%",world.Population * 100.0), this.age });

		// The checks run in order and the first match sets the error text. A closed world that is
		// also the player's current world shows the current-world error.
		if(world.Id == GameApi.Instance.WorldId)
		{
			IndicatorSprite.color = Color.red;
			TransferButton.isEnabled = false;
			TransferButtonText.text = GarnetecLocalization.GetFormattedValue("ui.world_error_sourceserver");
		}
		else if(world.Status == WorldStatus.WorldStatusType.CLOSED)
		{
			IndicatorSprite.color = Color.red;
			TransferButton.isEnabled = false;
			TransferButtonText.text = GarnetecLocalization.GetFormattedValue("ui.world_error_closed");
		}
		else if(world.Population == 1.0)
		{
			// Population is a fraction, as the percent format above shows. Only an exact 1.0
			// counts as full, so 0.999 stays open.
			IndicatorSprite.color = Color.red;
			TransferButton.isEnabled = false;
			TransferButtonText.text = GarnetecLocalization.GetFormattedValue("ui.world_error_full");
		}
		else if(this.age < GameApi.Instance.GetMinimumWorldAge())
		{
			IndicatorSprite.color = Color.red;
			TransferButton.isEnabled = false;
			TransferButtonText.text = GarnetecLocalization.GetFormattedValue("ui.world_error_new");
		}
		else
		{
			// On success the button text is left as the prefab set it.
			IndicatorSprite.color = Color.green;
			TransferButton.isEnabled = true;
		}
	}
	
	public void InitiateTransfer()
	{
		UIViewManager.Instance.ShowModalConfirmation(GarnetecLocalization.GetFormattedValue("ui.transfer_confirm_title"),
		                                             GarnetecLocalization.GetFormattedValue("ui.transfer_confirm_body", new object[]{CurrentWorld.Name}),
		                                             (result) => {
													// The teleport request is sent only when the player
													// confirms. A cancel does nothing.
													if(result)
													{
														UIViewManager.Instance.WatchRequest(GameApi.Instance.TeleportToWorld(CurrentWorld.Id, true), null);
													}
												}, false);
	}

}
