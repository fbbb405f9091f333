/*
 * Sets its sprite to the active or inactive VIP name at start and on every VIP active update, and
 * each frame shows a glowing pulse while the daily login is available.
 */
using DisableLogging;
using UnityEngine;

public class UIVipIcon : MonoBehaviour
{
    public string SpriteNameActive;
    public string SpriteNameInactive;
   
    public UISprite SpriteDailyLoginReady;
	public TweenScale SpriteDailyLoginReadyTween;
	
	private UISprite Sprite;

    // Use this for initialization
    void Start()
    {
        Sprite = GetComponent<UISprite>();

        CheckVipStatus();
        GameApi.Instance.OnVipActiveUpdated += HandleOnVipActiveUpdated;
    }
	
	void Update()
	{
		CheckDailyLoginStatus();
	}
	
	/// <summary>
	/// While VipLoginTime lies after the server time the pulse is stopped, rewound and hidden;
	/// otherwise the glow sprite is set and the tween played. The tween's enabled flag serves as
	/// the state, so each branch acts once per change rather than every frame.
	/// </summary>
	private void CheckDailyLoginStatus()
	{
		if (GameApi.Instance.VipLoginTime > GameApi.Instance.GetServerTime())
		{
			if (SpriteDailyLoginReadyTween.enabled)
			{
				SpriteDailyLoginReadyTween.ResetToBeginning();
				SpriteDailyLoginReadyTween.enabled = false;
				SpriteDailyLoginReady.spriteName = "transparent";
			}
		}
		else
		{
			if (!SpriteDailyLoginReadyTween.enabled)
			{
				SpriteDailyLoginReady.spriteName = "plus_glow";
				SpriteDailyLoginReadyTween.PlayForward();
			}
		}
	}

    void OnDestroy()
    {
        GameApi.Instance.OnVipActiveUpdated -= HandleOnVipActiveUpdated;
    }

    void HandleOnVipActiveUpdated(long timeStamp)
    {
        CheckVipStatus();
    }

    void CheckVipStatus()
    {
        if (GameApi.Instance.VipActive)
        {
            Sprite.spriteName = SpriteNameActive;
        }
        else
        {
            Sprite.spriteName = SpriteNameInactive;
        }
    }
}
