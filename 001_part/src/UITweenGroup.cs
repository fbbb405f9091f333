/*
 * Plays a set of tweens as one unit and raises events when they start and when all of them have
 * finished. Awake resets every tween and hooks each one's finish callback. Play and PlayReverse
 * then count the tweens they start, and each finish lowers that count until it reaches zero.
 * TargetIsEndState remembers the last direction, which lets Toggle alternate between the two.
 */
using UnityEngine;

public class UITweenGroup : MonoBehaviour {

    #region delegates
    public delegate void OnTweensStartedHandler();
    public delegate void OnTweensFinishedHandler();
    #endregion

    #region publicvariables
    public UITweener[] Tweens;
    /// <summary>
    /// Number of tweens started by the last play call that have not yet reported finishing.
    /// </summary>
    public int ActiveTweens;
    public bool TargetIsEndState;
    public bool TweenFinished;
    #endregion

    #region public_events
    public event OnTweensStartedHandler OnTweensStarted = null;
    public event OnTweensFinishedHandler OnTweensFinished = null;
    #endregion

    #region public_properties
    public bool IsRunning {
        get { return this.ActiveTweens > 0; }
    }
    #endregion

    #region public_methods
    private void Awake() {
        this.TargetIsEndState = false;
        this.Reset();
        this.ResetActiveTweens();
        foreach (UITweener tween in this.Tweens) {
            // This registration must happen before any play call; otherwise the counter is never
            // decremented and the finished event never fires.
            tween.AddOnFinished(this.OnTweenFinished);
        }
    }

    private void ResetActiveTweens() {
        this.ActiveTweens = 0;
    }

    public void Toggle() {
        if (this.TargetIsEndState) {
            this.PlayReverse();
        } else {
            this.Play();
        }
    }

    public void PlayForward() {
        this.Play();
    }

    public void Play() {
        this.TweenFinished = false;

        this.ResetActiveTweens();

        foreach (UITweener tween in this.Tweens) {
            tween.PlayForward();
            this.ActiveTweens++;
        }

        if (this.OnTweensStarted != null) {
            this.OnTweensStarted();
        }

        this.TargetIsEndState = true;
    }

    public void PlayReverse() {
        this.TweenFinished = false;

        this.ResetActiveTweens();


        // With no tweens, nothing would ever call back, so the finished event is raised right
        // away.
        if (this.Tweens.Length > 0) {
            foreach (UITweener tween in this.Tweens) {
                tween.PlayReverse();
                this.ActiveTweens++;
            }
        } else if (this.OnTweensFinished != null) {
            this.OnTweensFinished();
        }

        this.TargetIsEndState = false;
    }

    public void Reset() {
        // Zeroes the counter as well, so finish callbacks from tweens that were interrupted do not
        // count against the next play.
        this.ResetActiveTweens();
        foreach (UITweener tween in this.Tweens) {
            tween.ResetToBeginning();
        }
    }

    private void OnTweenFinished() {
        this.ActiveTweens--;
        if (this.ActiveTweens == 0) {
            this.TweenFinished = true;

            if (this.OnTweensFinished != null) {
                this.OnTweensFinished();
            }
        }
    }
    #endregion
}
