/*
 * Dialog for sending reinforcements to another player, showing that player's cached help capacity
 * as a progress bar. Update polls the cache every frame.
 */
using UnityEngine;

public class UIModalSendGuestTroop : MonoBehaviour
{
    public GameObject LoadingObject;
    
	public UILabel BodyLabel;
	public UILabel ProgressbarLabel;
    public UIButton ButtonSend;

    public UISprite Progressbar;

	void OnViewShow()
	{
		Refresh(true);
	}
	
	void Update()
	{
		Refresh();
	}

	/// <summary>
	/// While the cached name is empty, shows the loader and disables sending. Once the name
	/// arrives, or on a forced refresh, it hides the loader and fills the labels. Between those
	/// transitions it changes nothing.
	/// </summary>
	private void Refresh(bool forceRefresh = false)
	{
	    if (UIWorldInfoBox.CachedPlayerHelpCapacity.Name == string.Empty && LoadingObject.activeSelf == false)
	    {
	        LoadingObject.SetActive(true);
	        BodyLabel.enabled = false;
	        ButtonSend.isEnabled = false;
	        Progressbar.fillAmount = 0;
	    }
	    else
	        if (forceRefresh || (UIWorldInfoBox.CachedPlayerHelpCapacity.Name != string.Empty && LoadingObject.activeSelf == true))
	    {
	        LoadingObject.SetActive(false);
            BodyLabel.enabled = true;

	        // Sending is allowed only while some help capacity remains.
	        if (UIWorldInfoBox.CachedPlayerHelpCapacity.HelpCapacity <= 0)
	        {
	            ButtonSend.isEnabled = false;
	        }
	        else
	        {
	            ButtonSend.isEnabled = true;
	        }

	        var cap = UIWorldInfoBox.CachedPlayerHelpCapacity.HelpCapacityMax;

            // A zero maximum would divide by zero, so the bar is emptied and the label shows
            // "-/-".
            if (cap == 0)
            {
                BodyLabel.text = GarnetecLocalization.GetFormattedValue("ui.send_guest_troop_body", UIWorldInfoBox.CachedPlayerHelpCapacity.Name);
                Progressbar.fillAmount = 0;
                ProgressbarLabel.text = string.Format("-/-");
            }
            else
            {
                var rest = UIWorldInfoBox.CachedPlayerHelpCapacity.HelpCapacity;
                // Used capacity is the maximum minus what remains. With a maximum of 1000 and 250
                // left, used is 750, the bar fills to 0.75 and the label reads "750 / 1000".
                var used = UIWorldInfoBox.CachedPlayerHelpCapacity.HelpCapacityMax - UIWorldInfoBox.CachedPlayerHelpCapacity.HelpCapacity;

                Progressbar.fillAmount = used / (float)cap;

                BodyLabel.text = GarnetecLocalization.GetFormattedValue("ui.send_guest_troop_body", UIWorldInfoBox.CachedPlayerHelpCapacity.Name);
                ProgressbarLabel.text = string.Format("{0} / {1}", NumberFormatter.Number(used), NumberFormatter.Number(cap));
            }

	    }
	}

    /// <summary>
    /// Closes the dialog and opens march preparation as a reinforcement toward the building
    /// selected on the world map.
    /// </summary>
    public void ConfirmButton()
	{
		GetComponent<UIView>().Hide();

        UIViewManager.Instance.ShowPrepareMarchView(MarchType.Reinforce, UIWorldMapHandler.SelectedBuilding.CoordX, UIWorldMapHandler.SelectedBuilding.CoordY, UIWorldMapHandler.SelectedBuilding.GetTileType());
	}
}
