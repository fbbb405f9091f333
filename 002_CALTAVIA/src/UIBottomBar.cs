/*
 * Shows the bottom menu panel unless an active view asks to hide it, checking every frame. The
 * alpha is touched only when that state flips; because IsActive starts false, the first frame with
 * no hiding view shows the panel.
 */
using UnityEngine;

public class UIBottomBar : MonoBehaviour
{
	public UIPanel Panel;

	private bool IsActive = false;

	private void Update()
	{
		bool newState = true;

		foreach (UIView view in UIView.ActiveViews)
		{
			if (view.HideBottomMenuBar)
			{
				newState = false;
				break;
			}
		}

		if (IsActive != newState)
		{
			IsActive = newState;
			if (IsActive)
				Show();
			else
				Hide();
		}
	}

	private void Show()
	{
		Panel.alpha = 1.0f;
	}

	private void Hide()
	{
		Panel.alpha = 0.0f;
	}
}
