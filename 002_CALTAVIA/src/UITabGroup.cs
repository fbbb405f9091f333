using UnityEngine;

/// <summary>
/// Marks the button of the selected tab as active; the view that owns the group switches the
/// content itself. The look is applied again every frame, like UITabButton follows its manager.
/// </summary>
public class UITabGroup : MonoBehaviour
{
	public UITabButton[] TabButtons;
	public int ActiveTabIndex;

	public void SelectTabIndex(int idx)
	{
		ActiveTabIndex = idx;
		UpdateButtons();
	}

	void LateUpdate()
	{
		UpdateButtons();
	}

	private void UpdateButtons()
	{
		for (int i = 0; i < TabButtons.Length; i++)
		{
			if (i == ActiveTabIndex)
			{
				TabButtons[i].SetButtonAsActive();
			}
			else
			{
				TabButtons[i].SetButtonAsInactive();
			}
		}
	}
}
