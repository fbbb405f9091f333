using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes child checkboxes behave as radio buttons: checking one unchecks all the others.
/// </summary>
public class UICheckboxGroup : MonoBehaviour
{
	public delegate void OnGroupValueChangedHandler(UICheckbox active);

	private List<UICheckbox> ChildCheckboxes;

	public event OnGroupValueChangedHandler OnGroupValueChanged;

	private void Start()
	{
		ChildCheckboxes = new List<UICheckbox>();
		UICheckbox[] componentsInChildren = GetComponentsInChildren<UICheckbox>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			UICheckbox cb = componentsInChildren[i];
			ChildCheckboxes.Add(cb);
			cb.OnValueChanged += delegate(bool isChecked)
			{
				if (isChecked)
				{
					DeactivateAll(cb);
					// Nothing is raised if no one has subscribed to OnGroupValueChanged. SetUnchecked
					// on the others only reports false, so it does not recurse here.
					if (this.OnGroupValueChanged != null)
					{
						this.OnGroupValueChanged(cb);
					}
				}
			};
		}
	}

	private void DeactivateAll(UICheckbox excluded = null)
	{
		foreach (UICheckbox childCheckbox in ChildCheckboxes)
		{
			if (childCheckbox != excluded)
			{
				childCheckbox.SetUnchecked();
			}
		}
	}
}
