using UnityEngine;

public class UILevelWidget : MonoBehaviour
{
	#region Inspector Config

	public UILabel LevelLeft;
	public UILabel LevelRight;
	public UILabel LevelMax;

	public UILabel LevelSolo;

	public UISprite UpgradeArrow;

	public GameObject InfoObject;
	public Collider InfoCollider;

	#endregion

	#region Public Methods

	/// <summary>
	/// Initialize the widget with the previous, next and maximum level.
	/// </summary>
	/// <param name="levelPrev">Level before upgrade, level 0 means no label.</param>
	/// <param name="levelNext">Level after upgrade or level possible to build.</param>
	/// <param name="maxLevel">Maximum level.</param>
	/// <param name="hasInfo">Determines if the info collider and button is shown or not.</param>
	public void Initialize(int levelPrev, int levelNext, int maxLevel, bool hasInfo)
	{
		// Three display modes. With levelPrev 0 only the next level is shown. When levelNext is
		// above maxLevel only the max is shown. Otherwise it shows prev, an arrow and next, e.g. 3
		// → 4.
		if (levelPrev == 0)
		{
            //no level lable if first one is build
            //shows no arrow
			UnityUtils.SetActive(false, LevelLeft, LevelRight);
			UnityUtils.SetActive(true, LevelSolo);
			UpgradeArrow.enabled = false;

            LevelSolo.text = levelNext.ToString();
        }
        else if (levelNext > maxLevel)
        {
            //no level lable if max level is reached and could not ne further upgraded
            //shows no arrow
            UnityUtils.SetActive(false, LevelLeft, LevelRight);
            UnityUtils.SetActive(true, LevelSolo);
            UpgradeArrow.enabled = false;

            LevelSolo.text = maxLevel.ToString();
        }
        else
		{
            //shows arrow
			UnityUtils.SetActive(true, LevelLeft, LevelRight);
			UnityUtils.SetActive(false, LevelSolo);
			UpgradeArrow.enabled = true;

            LevelLeft.text = levelPrev.ToString();
            LevelRight.text = levelNext.ToString();
		}

		// The max label is set in every mode.
		LevelMax.text = LevelMax.text = string.Format("Max {0}", maxLevel);

		this.InfoCollider.enabled = hasInfo;
		this.InfoObject.SetActive(hasInfo);
	}

	#endregion
}
