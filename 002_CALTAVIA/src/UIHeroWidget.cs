/*
 * Shows the hero's level, an animated XP bar, a skill-points marker, wanted stars and a jail
 * marker, all read from GameApi.Instance. Start subscribes four GameApi events and pulls the
 * current state once, and OnDestroy removes the same handlers. Each handler rereads the hero
 * rather than trusting its arguments and sets TargetFillAmount, which Update then eases the bar
 * sprite toward on every frame.
 */
using UnityEngine;

public class UIHeroWidget : MonoBehaviour
{
	public UILabel LabelLevel;
	public UISprite XpProgressBar;
	public UIStarBar StarBar;
	public GameObject PointsLeftObject;
	public GameObject JailObject;

	/// <summary>
	/// Fill the XP bar is moving toward; UpdateWidget writes it and Update reads it.
	/// </summary>
	float TargetFillAmount;

	void Start()
	{
		TargetFillAmount = 0;
        GameApi.Instance.OnHeroXpUpdated += OnHeroUpdated;
		GameApi.Instance.OnHeroSkillPointsUpdated += OnHeroUpdated;
		GameApi.Instance.OnHeroWantedUpdated += OnHeroWantedUpdated;
		GameApi.Instance.OnHeroDetentionUpdated += OnHeroDetentionUpdated;
		UpdateWidget();
		UpdateDetention();
	}

	void OnDestroy()
	{
        GameApi.Instance.OnHeroXpUpdated -= OnHeroUpdated;
		GameApi.Instance.OnHeroSkillPointsUpdated -= OnHeroUpdated;
		GameApi.Instance.OnHeroWantedUpdated -= OnHeroWantedUpdated;
		GameApi.Instance.OnHeroDetentionUpdated -= OnHeroDetentionUpdated;
	}

	void OnHeroDetentionUpdated(long start, long end)
	{
		UpdateDetention();
	}

	void UpdateDetention()
	{
        if (GameApi.Instance.HeroDetained)
		{
			StarBar.gameObject.SetActive(false);
			JailObject.SetActive(true);
		}
		else {
			StarBar.gameObject.SetActive(true);
			JailObject.SetActive(false);
		}
	}

	void OnHeroWantedUpdated(float wanted, float oldValue)
	{
		// Divides by 5, so a wanted value of 5 gives a full bar and 3 gives 0.6.
		StarBar.Value = wanted / 5f;
	}

    /// <summary>
    /// Both overloads ignore their arguments and reread the hero, so one refresh can serve events
    /// whose values are int or long.
    /// </summary>
    void OnHeroUpdated(int newValue, int oldValue)
    {
        UpdateWidget();
    }

    void OnHeroUpdated(long newValue, long oldValue)
    {
        UpdateWidget();
    }


    void UpdateWidget()
    {
        LabelLevel.text = GameApi.Instance.Hero.Level.ToString();

        // From level 60 on the bar is always full; below it the float casts keep LevelXp /
        // LevelCap from integer division, so 250 / 1000 gives 0.25, not 0.
        if(GameApi.Instance.Hero.Level < 60)
        {
            TargetFillAmount = (float)GameApi.Instance.Hero.LevelXp / (float)GameApi.Instance.Hero.LevelCap;
        }
        else
        {
            TargetFillAmount = 1f;
        }
		
		// SetActive is called only when the marker's state has to change.
		if(GameApi.Instance.Hero.Points > 0 && !PointsLeftObject.activeSelf)
		{
			PointsLeftObject.SetActive(true);
		}
		else if(GameApi.Instance.Hero.Points <= 0 && PointsLeftObject.activeSelf)
		{
			PointsLeftObject.SetActive(false);
		}
		
		// update wanted level
		StarBar.Value = GameApi.Instance.Hero.Wanted / 5f;
    }
	
	void Update()
	{
		if(XpProgressBar.fillAmount != TargetFillAmount)
		{
			// Moves 5 * deltaTime of the remaining gap each frame, so at 60 fps about 8% per
			// frame, and the bar slows as it nears the target.
			XpProgressBar.fillAmount = Mathf.Lerp(XpProgressBar.fillAmount, TargetFillAmount, 5f * Time.deltaTime);
		}
	}
}
