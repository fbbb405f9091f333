/*
 * Marker component that UITabManager adds to each tab content object. When the manager sends the
 * OnShowContent message, it raises the static OnTabSelected event with the enclosing view, the
 * manager and itself.
 */
using UnityEngine;
using DisableLogging;

public class UITabContent : MonoBehaviour
{
	public delegate void TabSelectedHandler(UIView view, UITabManager manager, UITabContent tab);
	public static event TabSelectedHandler OnTabSelected;
	
	public UIView ParentView;
    public UITabManager ParentManager;
	
	void Awake()
	{
		// GetComponentInParent also searches this object itself; either field stays null when no
		// such parent exists.
		ParentView = GetComponentInParent<UIView>();
        ParentManager = GetComponentInParent<UITabManager>();
	}
	
	void OnShowContent()
	{
		if (OnTabSelected != null)
		{
			OnTabSelected(ParentView, ParentManager, this);
		}
	}
}
