/*
 * Icon showing a friend or foe sprite. Setting Status calls Switch only when the value changes,
 * and Start calls it once so the serialized value is shown. Switch picks the large or small sprite
 * name according to UseSmallIcons.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;

public class UIDiplomacyIcon : MonoBehaviour
{
    public UISprite Sprite;
    public bool UseSmallIcons;

    public const string SPRITE_NAME_FRIEND = "diplomacy_friendly";
    public const string SPRITE_NAME_FOE = "diplomacy_hostile";

    [HideInInspector, SerializeField]
    protected DiplomacyStatusType _Status;

    public DiplomacyStatusType Status
    {
        get { return _Status; }
        set
        {
            if (_Status != value)
            {
                _Status = value;
                Switch();
            }
        }
    }

    void Start()
    {
        Switch();
    }

    private void Switch()
    {
        switch(_Status)
        {
            case DiplomacyStatusType.FRIEND:                
                Sprite.gameObject.SetActive(true);
                if (UseSmallIcons)
                {
                    Sprite.spriteName = "diplomacy_friendly_small";
                }
                else
                {
                    Sprite.spriteName = SPRITE_NAME_FRIEND;
                }
                break;
            case DiplomacyStatusType.FOE:
                Sprite.gameObject.SetActive(true);
                if (UseSmallIcons)
                {
                    Sprite.spriteName = "diplomacy_hostile_small";
                }
                else
                {
                    Sprite.spriteName = SPRITE_NAME_FOE;
                }
                break;
            // Any other status, such as NONE, hides the sprite.
            default:
                Sprite.gameObject.SetActive(false);
                break;
        }
    }
}
