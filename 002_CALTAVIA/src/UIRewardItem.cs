/*
 * Shows one reward as an icon and a currency-formatted amount. Legend items also get a hero-level
 * label, and a negative amount turns the label red.
 */
using System;
using UnityEngine;

public class UIRewardItem : MonoBehaviour
{
	public UISprite Sprite;
	public UILabel Label;
	public UILabel LevelLabel;

	public void Initialize(string itemKey, int value)
	{
		this.Label.text = NumberFormatter.Currency(value);
		// Hides the level label first so it stays hidden unless the item below turns out to be a
		// legend.
		if (this.LevelLabel != null && this.LevelLabel.gameObject.activeSelf)
		{
			this.LevelLabel.gameObject.SetActive(false);
		}
		// When the key names no item definition, the key itself is used as the sprite name.
		ItemDefinition itemDefinition = GameMetaData.FindItem(itemKey);
		if (itemDefinition != null)
		{
			this.Sprite.spriteName = itemDefinition.SpriteName;
			if (itemDefinition.IsLegend && this.LevelLabel != null)
			{
				this.LevelLabel.gameObject.SetActive(true);
				// The level text is the part of the definition key after its last underscore, for
				// example "hero_knight_3" gives "3". With no underscore LastIndexOf returns -1 and
				// the whole key is used.
				this.LevelLabel.text = GarnetecLocalization.GetFormattedValue("ui.hero_level", new object[]
				{
					itemDefinition.Key.Substring(itemDefinition.Key.LastIndexOf('_') + 1)
				});
			}
		}
		else
		{
			this.Sprite.spriteName = itemKey;
		}
		if (value < 0)
		{
			this.Label.color = Color.red;
		}
	}
}
