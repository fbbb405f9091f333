/*
 * Owns a set of tab content objects, its direct children, and the buttons that select them. Start
 * gives every child a UITabContent and deactivates it, then shows the pre-set or first tab.
 * ShowTab hides the previous content and activates the new one. It sends OnShowContent when the
 * content object changes and OnDidShowContent when the index changes, then marks the matching
 * button. Update slides the optional ActiveIndicator toward the active button.
 */
using UnityEngine;
using DisableLogging;

public class UITabManager : MonoBehaviour
{
    public GameObject[] TabContentObject;
    public UITabButton[] TabButtons;
    public GameObject ActiveTab;
    public int ActiveTabIndex;

    public GameObject ActiveIndicator;
    
    private UIWidget Widget;
    private UITabButton ActiveButton;
    private bool IndicatorInitialized;
    
    
    // Use this for initialization
    void Start()
    {
        // Only direct children are visited; each starts inactive so that only the chosen tab is
        // visible.
        foreach (Transform trans in transform)
        {
            NGUITools.AddMissingComponent<UITabContent>(trans.gameObject);
            trans.gameObject.SetActive(false);
        }
        
        if (ActiveTab == null)
        {
            // With no pre-set tab the first one is shown.
            ShowTab(0);
        }
        else
        {
            Logger.Log("Tab is pre-set...");
            // A pre-set ActiveTab was deactivated by the loop above; ShowTab reactivates the
            // content at ActiveTabIndex.
            ShowTab(ActiveTabIndex);
        }   
    }
    
    public void ShowTab(int idx)
    {
        // hide all other tabs
        if (ActiveTab != null)
        {
            ActiveTab.SetActive(false);
        }
        
        
        // An index at or past the array length hides the old tab and shows none.
        if (TabContentObject.Length > idx)
        {
            GameObject tab = TabContentObject[idx];
            
            // Show Tab…
            tab.SetActive(true);
            
            // event tab shown...
		    if (ActiveTab != tab)
			    tab.SendMessage("OnShowContent", SendMessageOptions.DontRequireReceiver);
		
		    // changed tab index?
		    int checkChangedIndex = ActiveTabIndex;
		
		    // set active tab
            ActiveTab = tab;
            ActiveTabIndex = idx;
		
		    // event active content
		    if (checkChangedIndex != ActiveTabIndex)
			    tab.SendMessage("OnDidShowContent", SendMessageOptions.DontRequireReceiver);
		
		
        }
    
        if (TabButtons.Length > 0)
        {
             // The button is looked up with the same index as the content, so TabButtons must line
             // up with TabContentObject.
             SetActiveButton(TabButtons[idx]);
        }
    }
    
    void Update()
    {
        // Update indicator...
        if (ActiveIndicator != null && ActiveButton != null)
        {
            if (IndicatorInitialized)
            {
                // Moves a fraction 15 * deltaTime of the remaining distance; at 60 fps that is
                // 0.25 per frame, easing toward the button.
                ActiveIndicator.transform.position = Vector3.Lerp(ActiveIndicator.transform.position, ActiveButton.transform.position, 15 * Time.deltaTime);
            }
            else
            {
                // The first placement snaps so the indicator does not slide in from its scene
                // position.
                ActiveIndicator.transform.position = ActiveButton.transform.position;
                IndicatorInitialized = true;
            }
        }
    }
    
    public void SetActiveButton(UITabButton button)
    {
        if (ActiveButton != null)
        {
            ActiveButton.SetButtonAsInactive();
        }
        
        ActiveButton = button;
        ActiveButton.SetButtonAsActive();
                
        if (ActiveIndicator != null)
        {   
            // The indicator takes the button's sprite width, and its colour tween restarts on
            // every selection.
            ActiveIndicator.GetComponent<UISprite>().width = ActiveButton.GetComponent<UISprite>().width;
            ActiveIndicator.GetComponent<TweenColor>().ResetToBeginning();
            ActiveIndicator.GetComponent<TweenColor>().Play();
        }
    }
}
