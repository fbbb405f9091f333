/*
 * Lets the player pick a hero portrait from a row of sprites and save it with an item or with
 * credits. The chosen sprite is shown at full alpha and the rest are dimmed, and Start selects the
 * hero's current portrait. Both accept methods send SelectedIndex, then hide the view and show a
 * notification when the request finishes.
 */
using CALTAVIA.Network.Requests;
using UnityEngine;
using Logger = DisableLogging.Logger;

public class UIChangeHeroPortrait : MonoBehaviour
{
    public int SelectedIndex;

    public UISprite[] Sprites;

    /// <summary>
    /// Start selects the saved portrait, so it must be a valid index into Sprites.
    /// </summary>
    private void Start()
    {
        this.ApplySpriteIndex(GameApi.Instance.Hero.Portrait);
    }

    /// <summary>
    /// Dims every sprite to 0.2 alpha and then restores only the selected one, so exactly one
    /// appears highlighted. An index outside Sprites throws.
    /// </summary>
    public void ApplySpriteIndex(int index)
    {
        SelectedIndex = index;
        foreach (UISprite sprite in Sprites)
        {
            sprite.alpha = 0.2f;
        }
        Sprites[SelectedIndex].alpha = 1f;
    }

    public void AcceptWithItem()
    {
        Logger.Log("UIChangeHeroPortrait::AcceptWithItem");
        // This finish handler does not check its result parameter before it hides the view and
        // shows the success notice.
        UIViewManager.Instance.WatchRequest(GameApi.Instance.ChangeHeroPortrait(SelectedIndex, false), null).OnFinished += delegate(bool result)
        {
            GetComponent<UIView>().Hide();
            UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.change_portrait_success"));
        };
    }

    public void AcceptWithCredits()
    {
        Logger.Log("UIChangeHeroPortrait::AcceptWithCredits");
        // The credit path passes a fixed price of 75 to the gold check, and the request is only
        // sent if that check succeeds.
        UIViewManager.Instance.PrecheckGoldQuantity(75, delegate(bool success)
        {
            if (success)
            {
                UIViewManager.Instance.WatchRequest(GameApi.Instance.ChangeHeroPortrait(SelectedIndex, true), null).OnFinished += delegate(bool result)
                {
                    GetComponent<UIView>().Hide();
                    UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.change_portrait_success"));
                };
            }
        }, false);
    }
}
