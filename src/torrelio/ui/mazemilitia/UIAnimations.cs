/*
 * Provides two independent glow effects on its own Image, chosen by GlowMoving and Glowing. The
 * moving glow eases across to destinationValue, turns invisible and snaps back to startValue. If
 * looping is set it repeats after glowMovementDelay; otherwise it deactivates the object. The
 * pulsing glow alternates alpha between minAlpha and maxAlpha, pausing glowingDelay after every
 * glowCount pulses. Start flags are set in OnEnable and cleared in OnDisable, and they stop each
 * chain of scheduled calls once the object is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
	public class UIAnimations : MonoBehaviour
	{
		public Image Glowimage;

		public float destinationValue = 195f;

		public float startValue = -195f;

		public float glowMovementSpeed = 1f;

		public float glowMovementDelay = 4f;

		private bool glowMovementStart;

		public bool GlowMoving = false;

		public bool Glowing = false;

		public float glowingSpeed = 0f;

		public float glowingDelay = 0f;

		public float minAlpha = 0f;

		public float maxAlpha = 1f;

		public int glowCount = 0;

		private int glowingcount = 1;

		private bool glowingStart;

		public bool looping = true;

		private LTDescr _moveglowdestinationLTDescr;

		private LTDescr _moveglowstartpointLTDescr;

		private LTDescr _fadeInLtDescr;

		private LTDescr _fadeOutLtDescr;

		private void OnEnable()
		{
			Glowimage = GetComponent<Image>();
			if (GlowMoving)
			{
				glowMovementStart = true;
				MoveGlowDestination();
			}
			if (Glowing)
			{
				glowingStart = true;
				GlowUp();
			}
		}

		private void OnDisable()
		{
			if (GlowMoving)
			{
				Glowimage.transform.localPosition = new Vector3(startValue, 0f, 0f);
				glowMovementStart = false;
				if (_moveglowdestinationLTDescr != null)
				{
					LeanTween.cancel(_moveglowdestinationLTDescr.uniqueId);
					_moveglowdestinationLTDescr = null;
				}
				if (_moveglowstartpointLTDescr != null)
				{
					LeanTween.cancel(_moveglowstartpointLTDescr.uniqueId);
					_moveglowstartpointLTDescr = null;
				}
				Color color = Glowimage.color;
				color.a = 1f;
				Glowimage.color = color;
			}
			// When both effects are on, this block runs last, so the image ends at minAlpha rather
			// than full alpha.
			if (Glowing)
			{
				Color color2 = Glowimage.color;
				color2.a = minAlpha;
				Glowimage.color = color2;
				glowingStart = false;
				if (_fadeInLtDescr != null)
				{
					LeanTween.cancel(_fadeInLtDescr.uniqueId);
					_fadeInLtDescr = null;
				}
				if (_fadeOutLtDescr != null)
				{
					LeanTween.cancel(_fadeOutLtDescr.uniqueId);
					_fadeOutLtDescr = null;
				}
			}
		}

		private void MoveGlowDestination()
		{
			if (glowMovementStart && GlowMoving)
			{
				_moveglowdestinationLTDescr = LeanTween.moveLocalX(Glowimage.gameObject, destinationValue, glowMovementSpeed).setEase(LeanTweenType.easeInOutCubic).setOnComplete((System.Action)delegate
				{
					_moveglowdestinationLTDescr = null;
					Color color = Glowimage.color;
					color.a = 0f;
					Glowimage.color = color;
					this.InvokeAction(MoveGlowStartPoint, glowMovementDelay);
				});
			}
		}

		private void MoveGlowStartPoint()
		{
			if (glowMovementStart && GlowMoving)
			{
				// The return trip takes 0.1 s while the glow is transparent, so it is not seen.
				_moveglowstartpointLTDescr = LeanTween.moveLocalX(Glowimage.gameObject, startValue, 0.1f).setEase(LeanTweenType.easeInOutCubic).setOnComplete((System.Action)delegate
				{
					if (looping)
					{
						_moveglowstartpointLTDescr = null;
						Color color = Glowimage.color;
						color.a = 1f;
						Glowimage.color = color;
						this.InvokeAction(MoveGlowDestination, glowMovementDelay);
					}
					else
					{
						// Deactivating runs OnDisable, which resets position and alpha.
						gameObject.SetActive(false);
					}
				});
			}
		}

		private void Glowdown()
		{
			if (glowingStart && Glowing)
			{
				_fadeInLtDescr = LeanTween.alpha(Glowimage.rectTransform, maxAlpha, glowingSpeed).setOnComplete((System.Action)delegate
				{
					_fadeInLtDescr = null;
					GlowUp();
				});
			}
		}

		private void GlowUp()
		{
			if (glowingStart && Glowing)
			{
				_fadeOutLtDescr = LeanTween.alpha(Glowimage.rectTransform, minAlpha, glowingSpeed).setOnComplete((System.Action)delegate
				{
					_fadeOutLtDescr = null;
					// Example with glowCount 3: the counter starts at 1 and rises to 2 and then 3
					// after the first two fade-outs. The third fade-out resets it and waits
					// glowingDelay before fading back in. The counter survives a disable, so a
					// re-enabled glow resumes mid-cycle.
					if (glowingcount == glowCount)
					{
						glowingcount = 1;
						this.InvokeAction(Glowdown, glowingDelay);
					}
					else
					{
						Glowdown();
						glowingcount++;
					}
				});
			}
		}
	}
}
