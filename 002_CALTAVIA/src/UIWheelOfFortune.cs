/*
 * Spins two NGUI wheel sprites toward target angles and drives the effects around them. Spin turns
 * each target into a signed amount of rotation left: the outer amount is positive, with extra full
 * turns added, and the inner amount is negative. While Spinning is set, Update turns each wheel by
 * a deltaTime fraction of what is left, so the motion slows as it nears the target. When neither
 * amount is above SpinThreshhold, it calls GiveReward and clears Spinning. Every frame, whether
 * spinning or not, it plays ticks on 45 degree boundaries and tilts WiggleThing. FixedUpdate emits
 * particles, and the indicator sprites are cleared on enable and faded by a coroutine.
 */
using UnityEngine;
using System.Collections;

public class UIWheelOfFortune : MonoBehaviour
{
		public UISprite OuterWheel;
		public UISprite InnerWheel;
		public UIButton SpinButton;

		public float InnerTargetAngle = 0f;
		public float OuterTargetAngle = 0f;

		public bool IsSpinning
		{
			get{
				return OuterSpinLeft>SpinThreshhold || InnerSpinLeft>SpinThreshhold;
			}
		}
		public bool Spinning = false;

		private float StartTime = 0;
		public float OuterSpinLeft = 0;
		public float InnerSpinLeft = 0;
		public float FullSpins = 3f;

		public Transform WiggleThing;
		public float WiggleThingStrength = 3f;
		public float WiggleThingMass = 5f;

		public const float SpinThreshhold = 2f;

		public ParticleSystem Particles;

		public AudioClip SoundClick;
		public AudioClip[] SoundWin;

		public UISprite[] IndicatorsPrimary;
		public UISprite[] IndicatorsSecondary;

		[ContextMenu("Spin")]
		public void Spin()
		{
				StartTime = Time.time;
				Spinning = true;
				// Example: target 90 and current z 30 give 60, and adding 3 full spins gives 1140
				// degrees, rotated in the positive direction.
				OuterSpinLeft = OuterTargetAngle - OuterWheel.transform.rotation.eulerAngles.z;
				OuterSpinLeft += FullSpins *360f  ;
	
				Debug.Log("OuterRotate: "+OuterSpinLeft);

				// eulerAngles.z is read back in the 0..360 range. Example: target 200 and current
				// 50 give 150, and subtracting 1080 gives -930, so the inner wheel turns the other
				// way.
				InnerSpinLeft = InnerTargetAngle - InnerWheel.transform.rotation.eulerAngles.z;
				Debug.Log("Spin 1: "+InnerSpinLeft+" ... "+InnerTargetAngle+" - "+InnerWheel.transform.rotation.eulerAngles.z);
				InnerSpinLeft -= FullSpins  * 360f ;
				Debug.Log("Spin 2: "+InnerSpinLeft);
		}

		public void ForceStop()
		{
				Spinning = false;
				// Applies all remaining rotation at once so both wheels land on their targets
				// immediately. The amounts are then zeroed so Update adds nothing more.
				OuterWheel.transform.Rotate(0,0,OuterSpinLeft);
				InnerWheel.transform.Rotate(0,0,InnerSpinLeft);
				OuterSpinLeft = 0f;
				InnerSpinLeft = 0f;
		}

		private void FixedUpdate()
		{
				// Particle count is the remaining outer degrees divided by 40, with at least 1.
				// For example, 1140 left emits 28 particles per fixed step.
				if (OuterSpinLeft > SpinThreshhold)
						Particles.Emit(Mathf.Max(1,Mathf.FloorToInt(OuterSpinLeft/40f)));
		}

		int AnimationStep = 0;
		private float LastChildPositionValue;
		private void Update()
		{
				if(Spinning)
				{
						// The button stays disabled for the whole spin and is re-enabled by the
						// else branch once Spinning is cleared.
						SpinButton.isEnabled = false;

						if (OuterSpinLeft > 0)
						{
								// Taking a deltaTime share of the remainder makes the decay
								// roughly exponential. At 60 fps, 1140 left turns the wheel about
								// 19 degrees on the first frame, and the remainder never exactly
								// reaches zero, which is why the threshold ends the spin.
								float r = OuterSpinLeft * Time.deltaTime;
								OuterSpinLeft -= r;
								OuterWheel.transform.Rotate(0, 0, r);
						}


						if (InnerSpinLeft < 0)
						{
								float r = InnerSpinLeft * Time.deltaTime;
								InnerSpinLeft -= r;
								InnerWheel.transform.Rotate(0,0,r);
						}

	
						// GiveReward runs once per spin, because Spinning is cleared in the same
						// frame.
						if(!IsSpinning)
						{
								GiveReward();
								Spinning = false;
					
						}

				}
				else
				{
						SpinButton.isEnabled = true;
				}



				// The angle modulo 45 falls below last frame's value when an increasing angle
				// passes a multiple of 45, so one click plays per segment.
				if (OuterWheel.transform.rotation.eulerAngles.z % 45f < LastChildPositionValue){
						NGUITools.PlaySound(SoundClick);
				}

				LastChildPositionValue = OuterWheel.transform.rotation.eulerAngles.z % 45f;
				
				
				// This is zero except in the last 5 degrees of each 45 degree segment, where it
				// rises 0..5. The Slerp, with step deltaTime*WiggleThingMass, eases WiggleThing
				// toward the negated, strength-scaled tilt.
				float angle = Mathf.Max(0, OuterWheel.transform.rotation.eulerAngles.z % 45f - 40);
				
				WiggleThing.rotation = Quaternion.Slerp(WiggleThing.rotation, Quaternion.Euler(0,0, -angle* WiggleThingStrength), Time.deltaTime * WiggleThingMass);
		}

		public void PlayRewardSound(int idx)
		{
				NGUITools.PlaySound(SoundWin[idx],0.5f);
		}

		private void GiveReward()
		{
		}


		void OnEnable()
		{
				ResetLights();
		}

		public void ResetLights()
		{
				foreach (UISprite spr in IndicatorsSecondary)
				{
						spr.alpha = 0;
				}
				foreach (UISprite spr in IndicatorsPrimary)
				{
						spr.alpha = 0;
				}
		}

		public void BlinkLight(int index, bool primary)
		{
			UISprite spr = null;
			if (primary)
				spr = IndicatorsPrimary[index];
			else
				spr = IndicatorsSecondary[index];

			StartCoroutine(_Blink(spr));
		}

		IEnumerator _Blink(UISprite sprite)
		{
				sprite.alpha = 1f;
				// Alpha starts at 1 and drops by deltaTime each frame, so the fade lasts about one
				// second.
				while (sprite.alpha > 0)
				{
						sprite.alpha -= Time.deltaTime*1f;
						yield return null;
				}


		}
}
