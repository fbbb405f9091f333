/*
 * Shows a five-star rating prompt whose buttons fill the star bar in fifths. FinishRating either
 * opens the platform's app rating or shows a thank-you notification, then stores that rating was
 * done; SkipRating stores a later time for the prompt to return instead.
 */
using UnityEngine;

public class UIRateUsModal : MonoBehaviour {

    public int RetryAfterDays;
    public UIStarBar RatingBar;

    private void Start()
    {
        RatingBar.Value = 0;
    }
	
	public void SetRating1()
    {
        SetRating(0.2f);
	}

    public void SetRating2()
    {
        SetRating(0.4f);
    }

    public void SetRating3()
    {
        SetRating(0.6f);
    }

    public void SetRating4()
    {
        SetRating(0.8f);
    }

    public void SetRating5()
    {
        SetRating(1);
    }

    private void SetRating(float value)
    {
        RatingBar.Value = value;
        
    }

    /// <summary>
    /// A value of 0.8 or more, meaning four or five stars, goes to the platform rating; anything
    /// lower only shows the notification.
    /// </summary>
    public void FinishRating()
    {
        if (RatingBar.Value >= 0.8f)
        {
            ClientPlatform.InvokeRateApp();
            GetComponent<UIView>().Hide();
        }
        else
        {
            UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.rate_app_success"));
            GetComponent<UIView>().Hide();
        }
        ClientPlatform.StorageSet("rate_app", 1);
    }

    public void SkipRating()
    {
        // Adds RetryAfterDays in milliseconds at 86,400,000 per day, so 2 days adds 172,800,000.
        ClientPlatform.StorageSetLong("rate_app_retry", GameApi.Instance.GetServerTime() + RetryAfterDays * 86400000L);
        GetComponent<UIView>().Hide();
    }
}
