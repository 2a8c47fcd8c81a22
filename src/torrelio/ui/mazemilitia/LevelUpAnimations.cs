/*
 * Runs a level-up reveal: after scriptStart seconds the image appears at imageLargeSize, fades in
 * and eases down to normal scale. If glowAnimationEnable is set, a copy placed behind the image
 * then grows to cloneMaxScale while fading out, starting glowAnimationStart seconds later.
 * RepeatAnimation starts another such copy on demand. OnDisable hides the image, so the next
 * enable replays the reveal.
 */
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	public class LevelUpAnimations : MonoBehaviour
	{
		public float alphaZeroToOne = 0.04f;

		public float imageScaleTime = 0.125f;

		public LeanTweenType tweenType = LeanTweenType.easeInOutBack;

		private RectTransform Duplicateimage;

		[Header("Original Image Animation Variable")]
		public RectTransform image;

		public float imageLargeSize;

		public float scriptStart;

		public float cloneScallingTime;

		public float cloneMaxScale;

		[Header("Clone Glow Fade Effect Variables")]
		public bool glowAnimationEnable = true;

		public float glowAnimationStart = 1.5f;

		public float cloneDefualtAlpha = 1f;

		private void OnEnable()
		{
			this.InvokeAction(StartAnimations, scriptStart);
		}

		private void OnDisable()
		{
			image.gameObject.SetActive(false);
		}

		private void StartAnimations()
		{
			image.transform.localScale = Vector3.one * imageLargeSize;
			image.gameObject.SetActive(true);
			// The shrink tween starts when the fade starts, so both run together.
			LeanTween.alpha(image, 1f, alphaZeroToOne).setOnStart((System.Action)delegate
			{
				LeanTween.scale(image.gameObject, Vector3.one, imageScaleTime).setEase(tweenType).setOnComplete((System.Action)delegate
				{
					if (glowAnimationEnable)
					{
						this.InvokeAction(AnimationStart, glowAnimationStart);
					}
				});
			});
		}

		/// <summary>
		/// AnimationStart need not have run before; the last clone reference may already be
		/// destroyed by then.
		/// </summary>
		public void RepeatAnimation()
		{
			if (Duplicateimage != null)
			{
				LeanTween.alpha(Duplicateimage.GetComponent<RectTransform>(), 1f, 0.01f);
			}
			AnimationStart();
		}

		public void AnimationStart()
		{
			Duplicateimage = Object.Instantiate<RectTransform>(image, this.gameObject.transform);
			// Making the copy the first sibling draws it before every other child, so it sits
			// behind the original.
			Duplicateimage.transform.SetAsFirstSibling();
			LeanTween.alpha(Duplicateimage, cloneDefualtAlpha, 0.01f);
			// Deactivating and then reactivating runs the copy's OnDisable and OnEnable handlers
			// before its scale tween begins.
			Duplicateimage.gameObject.SetActive(false);
			Duplicateimage.transform.localScale = Vector3.one;
			Duplicateimage.gameObject.SetActive(true);
			LeanTween.scale(Duplicateimage.gameObject, Vector3.one * cloneMaxScale, cloneScallingTime).setEase(tweenType).setOnStart((System.Action)delegate
			{
				LeanTween.alpha(Duplicateimage, 0f, cloneScallingTime);
			})
				.setOnComplete((System.Action)delegate
			{
				// Destroys whatever Duplicateimage refers to when this tween ends.
				Object.Destroy(Duplicateimage.gameObject);
			});
		}
	}
}
