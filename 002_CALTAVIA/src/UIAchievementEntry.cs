/*
 * One expandable achievement row: Initialize sets its title and buttons, Toggle expands it to list
 * the rewards or collapses it, and the buttons hand claiming or guidance to UIViewManager. Start
 * caches the collapsed height, and Toggle needs that height and the widget, so Start must run
 * before the first toggle.
 */
using CALTAVIA.Network.Requests;
using UnityEngine;
using CALTAVIA.Network.Objects;

public class UIAchievementEntry : MonoBehaviour 
{
    public GameObject RewardPrefab;
    public UITable RewardTable;
    public int RewardEntryHeight;
    public UILabel Title;
    public UISprite Icon;
    public UISprite IconCollapse;
    public GameObject ClaimButton;
    public GameObject GotoButton;
    public PlayerAchievement Achievement;

    private int DefaultHeight;
    private bool Opened;
    private UIWidget Widget;

    // Use this for initialization
    void Start () 
    {
        Opened = false;
        Widget = GetComponent<UIWidget>();
        // The collapsed height that closing restores and opening grows from.
        DefaultHeight = Widget.height;
    }

    void CreateLabelFromAchievement()
    {
        Title.text = Achievement.DisplayText;
    }
    void UpdateButtonState()
    {
        // Only the category string "completed" shows the claim button; every other category shows
        // the go-to button.
        bool done = Achievement.Category == "completed";

        ClaimButton.SetActive(done);
        GotoButton.SetActive(!done);
    }

    public void Toggle()
    {
        if (!Opened)
        {
            IconCollapse.flip = UIBasicSprite.Flip.Vertically;
            // Example: default height 80, three rewards and entry height 40 give 200.
            var height = DefaultHeight + Achievement.GetRewardLength() * RewardEntryHeight;            
            Widget.SetDimensions(Widget.width, height);
            RewardTable.gameObject.SetActive(true);
                
            foreach (var r in Achievement.RewardList())
            {
                var item = RewardTable.AddChildPrefab<UISprite>(RewardPrefab);

                // This local shadows the component's transform; the repositioning after the
                // if-else uses the row's own transform.
                var transform = item.transform;

                // The reward prefab must have a label as its first child and a sprite as its
                // second; the reward key fills the label and the value names the sprite.
                transform.GetChild(0).GetComponent<UILabel>().text = r.Key;
                transform.GetChild(1).GetComponent<UISprite>().spriteName = r.Value;
            }

            Opened = true;
        }
        else
        {
            IconCollapse.flip = UIBasicSprite.Flip.Nothing;
            Widget.SetDimensions(Widget.width, DefaultHeight);
            // Clearing prevents reward entries from piling up on the next open.
            RewardTable.ClearContent();
            RewardTable.gameObject.SetActive(false);
            Opened = false;
        }

        // The parent must carry a UITable, which re-lays out its rows after the height change.
        transform.parent.GetComponent<UITable>().repositionNow = true;
    }

    public void Initialize(PlayerAchievement achievement)
    {
        Achievement = achievement;
        CreateLabelFromAchievement();
        UpdateButtonState();
    }
    
    public void ClaimRewards()
    {
        // The request is passed to the view manager, which watches it.
        UIViewManager.Instance.WatchRequest(GameApi.Instance.ClaimAchievement(Achievement.Id));
    }

    public void StartGuideForAchievement()
    {
        UIViewManager.Instance.ShowGuideForAchievement(Achievement);
    }
}
