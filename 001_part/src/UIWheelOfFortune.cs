using System.Collections;
using UnityEngine;

public enum WheelSlotsPrimary { Ammo, Cash, Drugs, Cache, Letter, Boost, Credits, Documents }

public enum WheelSlotsSecondary { Multiplier1, Multiplier2, Multiplier3 }

public class UIWheelOfFortune : MonoBehaviour {

    #region public_variables
    public UISprite OuterWheel;
    public UISprite InnerWheel;
    public UIButton SpinButton;
    public float InnerTargetAngle;
    public float OuterTargetAngle;
    public float FullSpins = 3f;
    public bool Spinning;
    public Transform WiggleThing;
    public float WiggleThingStrength = 3f;
    public float WiggleThingMass = 5f;
    public ParticleSystem Particles;
    public AudioClip SoundClick;
    public AudioClip[] SoundWin;
    public UISprite[] IndicatorsPrimary;
    public UISprite[] IndicatorsSecondary;
    #endregion

    #region const_variables
    /// <summary>
    /// Below 2 degrees left on both rings, the spin counts as finished.
    /// </summary>
    public const float SpinThreshhold = 2f;
    #endregion

    #region private_variables
    private float StartTime;
    public float OuterSpinLeft;
    public float InnerSpinLeft;
    private int AnimationStep;
    private float LastChildPositionValue;
    #endregion

    #region public_properties
    public bool IsSpinning {
        get { return OuterSpinLeft > SpinThreshhold || InnerSpinLeft > SpinThreshhold; }
    }
    #endregion

    #region public_methods
    [ContextMenu("Spin")]
    public void Spin() {
        this.StartTime = Time.time;
        this.Spinning = true;
        // Wheels rotate toward the target and then add extra turns; for example, a target of 90
        // from 30 with 3 full spins gives 1140 degrees.
        this.OuterSpinLeft = this.OuterTargetAngle - this.OuterWheel.transform.rotation.eulerAngles.z;
        this.OuterSpinLeft += this.FullSpins * 360f;

        Debug.Log("OuterRotate: " + this.OuterSpinLeft.ToString());

        this.InnerSpinLeft = this.InnerTargetAngle - this.InnerWheel.transform.rotation.eulerAngles.z;
        Debug.Log("Spin 1: " + this.InnerSpinLeft.ToString() + " ... " + this.InnerTargetAngle.ToString() + " - " + this.InnerWheel.transform.rotation.eulerAngles.z.ToString());
        // The inner ring turns the opposite way, so its remaining amount is made negative.
        this.InnerSpinLeft -= this.FullSpins * 360f;
        Debug.Log("Spin 2: " + this.InnerSpinLeft.ToString());
    }

    /// <summary>
    /// Jumps both rings straight to their final rotation but gives no reward.
    /// </summary>
    public void ForceStop() {
        this.Spinning = false;
        this.OuterWheel.transform.Rotate(0, 0, this.OuterSpinLeft);
        this.InnerWheel.transform.Rotate(0, 0, this.InnerSpinLeft);
        this.OuterSpinLeft = 0f;
        this.InnerSpinLeft = 0f;
    }

    private void FixedUpdate() {
        if (this.OuterSpinLeft > SpinThreshhold) {
            // Particle count scales with speed: 400 degrees left emits 10, with a minimum of 1.
            Particles.Emit(Mathf.Max(1 , Mathf.FloorToInt(this.OuterSpinLeft / 40f)));
        }
    }

    private void Update() {
        if (Spinning) {
            SpinButton.isEnabled = false;
            if (this.OuterSpinLeft > 0) {
                // Covers a share of the remaining distance each frame, so the ring eases out and
                // slows exponentially.
                float _rotateTo = this.OuterSpinLeft * Time.deltaTime;
                this.OuterSpinLeft -= _rotateTo;
                this.OuterWheel.transform.Rotate(0, 0, _rotateTo);
            }

            if (this.InnerSpinLeft < 0) {
                float _rotateTo = this.InnerSpinLeft * Time.deltaTime;
                this.InnerSpinLeft -= _rotateTo;
                this.InnerWheel.transform.Rotate(0, 0, _rotateTo);
            }

            if (!IsSpinning) {
                GiveReward();
                Spinning = false;
            }
        } else {
            SpinButton.isEnabled = true;
        }

        // A drop in the angle modulo 45 means a 45-degree slot boundary was crossed, so a click is
        // played.
        if(OuterWheel.transform.rotation.eulerAngles.z % 45f < this.LastChildPositionValue) {
            NGUITools.PlaySound(SoundClick);
        }
        this.LastChildPositionValue = OuterWheel.transform.rotation.eulerAngles.z % 45f;

        // For the last 5 degrees of each slot the pointer is pushed back, up to 5 times the
        // strength.
        float wiggleThingSpring = Mathf.Max(0f, (OuterWheel.transform.rotation.eulerAngles.z % 45f) - 40f);
        WiggleThing.rotation = Quaternion.Slerp(WiggleThing.rotation, Quaternion.Euler(0f, 0f, -wiggleThingSpring * WiggleThingStrength), Time.deltaTime * WiggleThingMass);
    }

    public void PlayRewardSound(int idx) {
        NGUITools.PlaySound(SoundWin[idx], 0.5f);
    }

    private void GiveReward() {
    }

    void OnEnable() {
        this.ResetLights();
    }

    public void ResetLights() {
        foreach (UISprite sprite in IndicatorsSecondary) {
            sprite.alpha = 0f;
        }
        foreach (UISprite sprite in IndicatorsPrimary) {
            sprite.alpha = 0f;
        }
    }

    /// <summary>
    /// The index must be within the chosen indicator array.
    /// </summary>
    public void BlinkLight(int index, bool primary) {
        UISprite sprite = null;
        if (primary) {
            sprite = IndicatorsPrimary[index];
        } else {
            sprite = IndicatorsSecondary[index];
        }
        StartCoroutine(_Blink(sprite));
    }

    /// <summary>
    /// Fades from full to zero over about one second; overlapping blinks on one sprite run
    /// concurrently.
    /// </summary>
    private IEnumerator _Blink(UISprite sprite) {
        sprite.alpha = 1f;
        while (sprite.alpha > 0f) {
            sprite.alpha -= Time.deltaTime * 1f;
            yield return null;
        }
    }
    #endregion
}
