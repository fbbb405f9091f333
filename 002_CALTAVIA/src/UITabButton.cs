/*
 * A tab button that, when selected, asks its UITabManager to show the content at TabContentIndex
 * and records itself as the active button. Every frame it compares the manager's ActiveTabIndex
 * with its own index to choose its sprite. That keeps it correct even when the tab is changed by
 * other code. When the manager has an ActiveIndicator, the indicator marks the selection and the
 * button sprite stays transparent.
 */
using UnityEngine;
using DisableLogging;

public class UITabButton : MonoBehaviour
{
	public UITabManager Manager;
	public int TabContentIndex;
	
	// Old ngui visuals…
	public UILabel Label;
	public UISprite Sprite;
	
	private Color ColorDefault;
	public string SpriteNameActive = "ui_tab_active";
	private string SpriteNameDefault { get { return "transparent"; } }
	
	
	// Use this for initialization
	void Start ()
	{
		ColorDefault = Label.color;
		Sprite.spriteName = SpriteNameDefault;
	}

	
	public void SelectTabIndex()
	{
		Logger.Log("Tab Index:" + TabContentIndex);
	
		// Without a manager the click only logs.
		if (Manager != null)
		{
			Manager.ShowTab(TabContentIndex);
			Manager.SetActiveButton(this);
		}
	}
	
	/// <summary>
	/// Polling each frame means the sprite follows ActiveTabIndex however it changed.
	/// </summary>
	void Update()
	{
		if (Manager != null)
		{
			if (Manager.ActiveTabIndex == TabContentIndex)
			{
				SetButtonAsActive(false);
			}
			else
			{
				SetButtonAsInactive();
			}
		}
	}

	public void SetButtonAsActive(bool deactivate = false)
	{
		// Passing true makes this behave like SetButtonAsInactive.
		if (!deactivate)
		{
			// Here we assume that the manager has a tab widget...
			if (Manager != null && Manager.ActiveIndicator != null)
			{
				Sprite.spriteName = "transparent";
			}
			else
			{
				Sprite.spriteName = SpriteNameActive;
			}
		}
		else
		{
			SetButtonAsInactive();
		}
	}

	public void SetButtonAsInactive()
	{
		Sprite.spriteName = SpriteNameDefault;
	}
}
