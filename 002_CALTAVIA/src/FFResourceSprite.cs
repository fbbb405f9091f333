/*
 * Picks the inherited Renderer's sprite for a map tile from its tile type and, for resource and
 * junkyard tiles, also from its resource type. The tint is reset to white first.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;

public class FFResourceSprite : FFMaterialChanger {
    
    public Sprite Type1;
    public Sprite Type2;
    public Sprite Type3;
    public Sprite Type4;
    public Sprite Type5;
    public Sprite TypeCredits;
    public Sprite Pve;
    public Sprite PveAlliance;
    public Sprite PveAllianceDefeated;
    public ParticleSystem FireParticles;

	public void ConfigureBuilding(ResourceType resourceType, TileType tileType)
	{
		Renderer.color = Color.white;
		
		if (tileType == TileType.Resource || tileType == TileType.Junkyard) {
			// A resource type with no case keeps the sprite that was set before.
			switch (resourceType) {
   				case ResourceType.TYPE_1: Renderer.sprite = Type1; break;
          		case ResourceType.TYPE_2: Renderer.sprite = Type2; break;
          		case ResourceType.TYPE_3: Renderer.sprite = Type3; break;
          		case ResourceType.TYPE_4: Renderer.sprite = Type4; break;
         		case ResourceType.TYPE_5: Renderer.sprite = Type5; break;
          		case ResourceType.CREDITS: Renderer.sprite = TypeCredits; break;
        	}
		} else if (tileType == TileType.Pve) {
			Renderer.sprite = Pve;
		}else if (tileType == TileType.PveAlliance) {
            Renderer.sprite = PveAlliance;
        } else if (tileType == TileType.PveAllianceDefeated) {
            Renderer.sprite = PveAllianceDefeated;
            // Only defeated alliance tiles turn on and play FireParticles; no branch here turns
            // them off.
            FireParticles.gameObject.SetActive(true);
            FireParticles.Play();
        } else if (tileType == TileType.EndgameGoal) {
            // Endgame goal tiles reuse the PveAlliance sprite.
            Renderer.sprite = PveAlliance;
        }
	}
}
