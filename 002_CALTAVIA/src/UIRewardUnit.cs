/*
 * Shows a unit or trap reward icon with a currency-formatted amount, choosing the sprite's atlas
 * from the key prefix before setting the sprite name.
 */
using System;
using UnityEngine;

public class UIRewardUnit : MonoBehaviour
{
	public UISprite Sprite;
	public UIAtlas UnitsAtlas;
	public UIAtlas TrapsAtlas;
	public UILabel Label;

	public void Initialize(string itemKey, int value)
	{
		// "anti_" keys belong in TrapsAtlas. The atlas toggles only when prefix and current atlas
		// disagree: a sprite not on UnitsAtlas is moved to UnitsAtlas, otherwise to TrapsAtlas.
		if (itemKey.StartsWith("anti_") != (this.Sprite.atlas == this.TrapsAtlas))
		{
			this.Sprite.atlas = ((this.Sprite.atlas != this.UnitsAtlas) ? this.UnitsAtlas : this.TrapsAtlas);
		}
		this.Sprite.spriteName = itemKey;
		this.Label.text = NumberFormatter.Currency(value);
		if (value < 0)
		{
			this.Label.color = Color.red;
		}
	}
}
