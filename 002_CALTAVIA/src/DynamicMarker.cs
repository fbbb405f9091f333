/*
 * Picks the map marker sprite for a troop from its hostile, own and allied flags.
 */
using UnityEngine;

public class DynamicMarker : MonoBehaviour
{
	public SpriteRenderer MarkerSprite;
	public Sprite SpriteEnemy;
	public Sprite SpriteAllied;
	public Sprite SpriteSelf;

	public void UpdateSprite(MapTroop troop)
	{
		// Hostility is checked first, so it wins over the other flags; a troop matching none of
		// them also gets the enemy sprite.
		if (troop.IsHostile)
		{
			MarkerSprite.sprite = SpriteEnemy;
		}
		else if(troop.IsMine) {
			MarkerSprite.sprite = SpriteSelf;
		}
		else if(troop.IsAllied) {
			MarkerSprite.sprite = SpriteAllied;
		}
        else {
            MarkerSprite.sprite = SpriteEnemy;
        }
	}
}
