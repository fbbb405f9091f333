/*
 * Shows a license-plate preview while a name is typed. The middle label is rebuilt on every input
 * change, and the bottom label shows the player's district.
 */
using UnityEngine;

public class UILicensePlateGenerator : MonoBehaviour
{
	public UILabel LabelTop;
	public UILabel LabelMid;
	public UILabel LabelBottom;
	public UIInput NameInput;

	internal string CurrentValue { get { return this.NameInput.value; } }

	void Start()
	{
		// The bottom label is optional and is filled only once, here.
		if (this.LabelBottom != null)
			this.LabelBottom.text = string.Format("< District of {0} >", GameApi.Instance.PlayerName);

		EventDelegate.Add(this.NameInput.onChange, this.UpdatePlate);
	}

	void OnDestroy()
	{
		EventDelegate.Remove(this.NameInput.onChange, this.UpdatePlate);
	}

	/// <summary>
	/// Example: alliance tag "ABC" and input "Rex" give "ABC•Rex". Without an alliance the label
	/// shows just "Rex".
	/// </summary>
	public void UpdatePlate()
	{
		string playerAllianceTag = string.Empty;
		if (GameApi.Instance.IsInAlliance)
		{
			playerAllianceTag = GameApi.Instance.Alliance.Tag + "•";
		}
		this.LabelMid.text = string.Format("{0}{1}", playerAllianceTag, this.NameInput.value);
	}
}
