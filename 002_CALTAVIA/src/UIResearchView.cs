using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List of all built research of player.
/// </summary>
public class UIResearchView : MonoBehaviour
{
    /// <summary>
    /// Detail model
    /// </summary>
    public UIView DetailModal;
    /// <summary>
    /// ActiveSkillDetailModal - bottom view
    /// </summary>
    public UIView ActiveSkillDetailModal;
    /// <summary>
    /// Points left label (available skill points).
    /// </summary>
    public UILabel PointsLeftLabel;
    /// <summary>
    /// Points left label (available active skill points).
    /// </summary>
    public UILabel ActiveSkillsPointsLeftLabel;
    /// <summary>
    /// 4 Scroll views
    /// </summary>
    public UIScrollView ScrollViewOffensive;
    public UIScrollView ScrollViewDefensive;
    public UIScrollView ScrollViewEconomic;
    public UIScrollView ScrollViewActiveSkills;
    /// <summary>
	/// 4 Tab buttons
	/// </summary>
    public UITabButton TabButtonOffensive;
    public UITabButton TabButtonDefensive;
    public UITabButton TabButtonEconomic;
    public UITabButton TabButtonActiveSkills;
    /// <summary>
	/// HintSelected Gameobject
	/// </summary>
    public GameObject HintSelected;
    /// <summary>
    /// Viewport target height of TargetScrollAnimation
    /// </summary>
    public const float ScreenMidPointTarget = 0.45f;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        GameApi.Instance.OnHeroSkillPointsUpdated += OnHeroSkillPointsUpdated;

        // Fills the label once at start; after that, only point changes update it.
        OnHeroSkillPointsUpdated(GameApi.Instance.Hero.Points, 0);
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // Updated every frame because no change event is subscribed for active skill points.
        if(ActiveSkillsPointsLeftLabel != null)
        {
            ActiveSkillsPointsLeftLabel.text = GarnetecLocalization.GetFormattedValue("ui.hero_skillpoints_left", GameApi.Instance.ActiveSkillPoints);
        }
    }

    void OnDestroy()
    {
        GameApi.Instance.OnHeroSkillPointsUpdated -= OnHeroSkillPointsUpdated;
    }

    void OnViewHide()
    {
        if (HintSelected != null) {
            HintSelected.SetActive (false);
        }          
    }

    /// <summary>
    /// Handles the on hero skill points updated.
    /// </summary>
    /// <param name="newValue">New value.</param>
    /// <param name="oldValue">Old value.</param>
    void OnHeroSkillPointsUpdated(int newValue, int oldValue)
    {
        if (PointsLeftLabel != null)
        {
            PointsLeftLabel.text = GarnetecLocalization.GetFormattedValue("ui.hero_skillpoints_left", newValue);
        }
    }

    /// <summary>
    /// Shows the research detail modal
    /// </summary>
    /// <param name="definition">Definition.</param>
    /// <param name="currentLevel">Current level.</param>
    public void ShowResearchDetail(ResearchDefinition definition, int currentLevel, string spriteName)
    {
        DetailModal.Show(false);
        DetailModal.GetComponent<UIResearchDetailModal>().Initialize(definition, currentLevel, spriteName);
    }

    public void ShowActiveSkillDetail(string key)
    {
        ActiveSkillDetailModal.Show(false);
        ActiveSkillDetailModal.GetComponent<UIActiveSkillModal>().Initialize(key);
    }

    /// <summary>
    /// Resets hero skill build state (using item)
    /// </summary>
    public void ResetPointsItem()
    {
        GameApi.Instance.ResetHeroSkills(false);
    }

    /// <summary>
    /// Resets hero skill build state (using gold)
    /// </summary>
    public void ResetPointsGold()
    {
        GameApi.Instance.ResetHeroSkills(true);
    }

    // Scroll research view to selected research
    // Select Tab by key (used by ResearchInfoPanel)
    public void ScrollToResearch(string key)
    {
        // Looks only in the research table, so a key missing from it throws on the category check.
        ResearchDefinition definition = GameMetaData.FindResearch(key);

        UIScrollView targetScrollView = null;

        Debug.Log("ScrollToResearch to key " + key);

        if (definition.Category == ResearchCategory.Defensive)
        {
            targetScrollView = ScrollViewDefensive;
            TabButtonDefensive.SelectTabIndex();
        }
        else if (definition.Category == ResearchCategory.Offensive)
        {
            targetScrollView = ScrollViewOffensive;
            TabButtonOffensive.SelectTabIndex();
        }
        else if (definition.Category == ResearchCategory.Economy)
        {
            targetScrollView = ScrollViewEconomic;
            TabButtonEconomic.SelectTabIndex();
        }
        else if (definition.Category == ResearchCategory.ActiveSkill)
        {
            // Active skills sit in the offensive tab; selecting the tab is what loads its content.
            targetScrollView = ScrollViewOffensive;
            TabButtonOffensive.SelectTabIndex();// if no button is clicked then the content wont be loaded
        }
        else if(definition.Category == ResearchCategory.ActiveSkillUpgrade)
        {
            if (TabButtonActiveSkills != null)
            {
                targetScrollView = ScrollViewActiveSkills;
                TabButtonActiveSkills.SelectTabIndex();
            }
        }

        // concrete research research marked => only do this if necessary (if scroll buttons clicked, scrollview is null)
        if (targetScrollView != null)
        {
            // If no entry matches the key, genericScript stays null and nothing is highlighted.
            Object genericScript = null;
            foreach (UIResearchEntry researchEntity in targetScrollView.GetComponentsInChildren<UIResearchEntry>())
            {
                if (researchEntity.ResearchKey == key)
                {
                    genericScript = researchEntity;
                }
            }
            foreach (UIHeroActiveSkillItem uiActiveSkillEntity in targetScrollView.GetComponentsInChildren<UIHeroActiveSkillItem>())
            {
                if (uiActiveSkillEntity.SkillKey == key)
                {
                    genericScript = uiActiveSkillEntity;
                }
            }

            if (genericScript == null)
            {
                Debug.LogWarning("No research entry found for key " + key);
                return;
            }

            StartCoroutine(TargetScrollAnimation(targetScrollView, ((MonoBehaviour)genericScript).transform));

            // add Arrow BG
            HintSelected.SetActive(true);
            UIWidget widget = ((Component)genericScript).GetComponent<UIWidget>();
            // The highlight is 10 units larger than the entry on each axis, e.g. a 200x80 entry
            // gets a 210x90 frame.
            HintSelected.GetComponent<UIWidget>().SetDimensions(widget.width + 10, widget.height + 10);
            // Reparenting makes the highlight scroll together with the entry.
            HintSelected.transform.parent = ((Component)genericScript).gameObject.transform.parent;
            HintSelected.transform.position = ((Component)genericScript).gameObject.transform.position;
        }
        else {
            Debug.LogError("No related scroll view found. Category missing?");
        }
    }

    // animate scrollview: http://answers.unity3d.com/questions/209921/how-to-use-uiscrollviewscrollto-without-instantant.html
    // go to mid of screen (or near that point)
    IEnumerator TargetScrollAnimation (UIScrollView scrollView, Transform targetTransform) {

        // Waits for the newly selected tab to build and lay out its entries before positions are
        // read.
        yield return new WaitForSeconds(0.1f); // give the scrollview some time
       
        float viewportPositionY = float.MaxValue;

        Camera uiCam = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
        viewportPositionY = uiCam.WorldToViewportPoint(targetTransform.position).y;

        float distanceToMid = viewportPositionY - ScreenMidPointTarget;
        bool scrollDirection = distanceToMid > 0;

        // Stops once the target is within 0.02 viewport units of the 0.45 line.
        while (! ((distanceToMid).IsBetweenOrEqual(-0.02f, 0.02f))) {

            float directionFactor = -20.0f;
            if (distanceToMid > 0.02f ) {
                directionFactor = 20.0f;
            }

            // scroll faster at farther distance
            float step = directionFactor * Mathf.Abs(distanceToMid) * Time.deltaTime;

            scrollView.Scroll(step);

            viewportPositionY = uiCam.WorldToViewportPoint(targetTransform.position).y;
            distanceToMid = viewportPositionY - ScreenMidPointTarget;

            // if the searched researchEntry is very high or very low, stop if "too far"
            if ((distanceToMid > 0) != scrollDirection) {
                break;
            }

            yield return null;
        }
     
    }

}
