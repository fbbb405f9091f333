/*
 * Polls the incoming-attack alert level once a second. It starts a warning tween when the level
 * goes above zero and stops it, hiding the sprite, when the level drops back.
 */
using System.Collections;
using UnityEngine;

public class UIOnIncomingAttack : MonoBehaviour {

    public UITweener PlayTween;

    bool WarningActive=false;

    UISprite Sprite;
	// Use this for initialization
	void Start () {
        Sprite = GetComponent<UISprite>();

        StartCoroutine(UpdateAlertLevel());
	}

    private IEnumerator UpdateAlertLevel()
    {
        while (true)
        {
            if (GameApi.Instance.IncomingCollisions.AlertLevel>0)
                EnableWarning();
            else
                DisableWarning();

            yield return new WaitForSeconds(1.0f);
        }
    }

	void EnableWarning () {
	    // The flag makes the tween start once per rise in alert level, rather than on every poll.
	    if (!WarningActive)
	    {
	        WarningActive = true;

	        PlayTween.Play();
	    }
	}

    void DisableWarning()
    {
        if (WarningActive)
        {
            WarningActive = false;
            // Resetting and disabling the tween and zeroing alpha leaves the sprite invisible
            // until the next warning.
            PlayTween.ResetToBeginning();
            PlayTween.enabled = false;
            Sprite.alpha = 0;
        }
    }
}
