/*
 * Polls the hero's portrait index every frame and updates the sprite only when the index changes.
 */
using UnityEngine;

public class UIHeroPortrait : MonoBehaviour
{
	private UISprite Sprite;
	private int PortraitIndex;

	private void Start()
	{
		// Starting at -1 makes the first Update set the sprite.
		PortraitIndex = -1;
		Sprite = GetComponent<UISprite>();
	}

	public static string GetSpriteName(int i)
	{
		// For example, 3 gives "hero_3".
		return "hero_" + i;
	}

	private void Update()
	{
		if (PortraitIndex != GameApi.Instance.Hero.Portrait)
		{
			PortraitIndex = GameApi.Instance.Hero.Portrait;
			Sprite.spriteName = GetSpriteName(PortraitIndex);
		}
	}
}
