/*
 * Plays a twelve-frame flash sprite sequence while an optional target pops to 1.2 times scale and
 * settles at 1. StartAnimation zeroes the target's scale, loads the frames from two atlases when
 * none are cached, and starts a coroutine. The coroutine waits animationStartTime, shows the flash
 * image, starts the scale tweens and steps through the frames. OnDisable releases both atlases and
 * clears the frame list, so each enable loads them again. It also cancels the tweens and leaves
 * the target at scale 0 or 1.
 */
using System;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
	public class FlashAnimation : MonoBehaviour
	{
		public float animationStartTime = 0.5f;

		public RectTransform obj;

		public Image flashImage;

		public float scallingOutTime = 0.25f;

		public float scallingInTime = 0.3f;

		public List<Sprite> flashSprite = new List<Sprite>();

		public bool callOnEnable = true;

		public bool afterAnimationScaleZero = false;

		public float animationSpeed = 0.075f;

		public Action afterAnimation;

		private Atlas flashAtlas;

		private Atlas flashAtlas1;

		private LTDescr _scaleInLtDescr;

		private LTDescr _scaleOutLtDescr;

		private void OnEnable()
		{
			if (callOnEnable)
			{
				StartAnimation();
			}
		}

		public void StartAnimation()
		{
			if (obj != null)
			{
				obj.transform.localScale = Constants.vector3Zero;
			}
			if (flashAtlas == null)
			{
				flashAtlas = AtlasManager.Instance.LoadAtlasAtPath("GUI/FlashAnimation");
				flashAtlas1 = AtlasManager.Instance.LoadAtlasAtPath("GUI/FlashAnimation1");
				// Frames f0 to f5 come from the first atlas and f6 to f11 from the second.
				for (int i = 0; i <= 11; i++)
				{
					if (i < 6)
					{
						flashSprite.Add(flashAtlas.GetSpriteImageRegistrationNotRequired("f" + i));
					}
					else
					{
						flashSprite.Add(flashAtlas1.GetSpriteImageRegistrationNotRequired("f" + i));
					}
				}
			}
			flashImage.sprite = flashSprite[0];
			Timing.RunCoroutine(StartFlashAnimation());
		}

		private void OnDisable()
		{
			flashImage.sprite = null;
			flashSprite.Clear();
			AtlasManager.Instance.RemoveAtlas("GUI/FlashAnimation");
			AtlasManager.Instance.RemoveAtlas("GUI/FlashAnimation1");
			flashAtlas = null;
			flashAtlas1 = null;
			if (obj != null)
			{
				if (_scaleInLtDescr != null)
				{
					LeanTween.cancel(_scaleInLtDescr.uniqueId);
					_scaleInLtDescr = null;
				}
				if (_scaleOutLtDescr != null)
				{
					LeanTween.cancel(_scaleOutLtDescr.uniqueId);
					_scaleOutLtDescr = null;
				}
				if (afterAnimationScaleZero)
				{
					obj.localScale = Constants.vector3Zero;
				}
				else
				{
					obj.localScale = Constants.vector3One;
				}
			}
		}

		private IEnumerator<float> StartFlashAnimation()
		{
			yield return Timing.WaitForSeconds(animationStartTime);
			flashImage.gameObject.SetActive(true);
			if (obj != null)
			{
				ObjectScaliingAnimation();
			}
			// Each frame holds for animationSpeed; with the defaults, 12 × 0.075 s gives 0.9 s of
			// frames after the 0.5 s start delay.
			for (int i = 0; i < flashSprite.Count; i++)
			{
				flashImage.sprite = flashSprite[i];
				yield return Timing.WaitForSeconds(animationSpeed);
			}
			if (afterAnimation != null)
			{
				// Cleared after it runs, so a later run does not repeat the callback unless it is
				// assigned again.
				afterAnimation();
				afterAnimation = null;
			}
			if (flashImage != null)
			{
				flashImage.gameObject.SetActive(false);
			}
		}

		private void ObjectScaliingAnimation()
		{
			// Each tween clears its own handle when it completes, so OnDisable only cancels tweens
			// that may still be running.
			_scaleInLtDescr = LeanTween.scale(obj, Constants.vector3One * 1.2f, scallingOutTime).setOnComplete((Action)delegate
			{
				_scaleOutLtDescr = LeanTween.scale(obj, Constants.vector3One, scallingInTime).setOnComplete((Action)delegate
				{
					_scaleOutLtDescr = null;
				});
				_scaleInLtDescr = null;
			});
		}
	}
}
