/*
 * Plays a "+N XP" pop-up for each kill: the background fades in, the text scales up and settles
 * back, then the panel fades out and the object is hidden. A kill that arrives while an animation
 * is playing is counted in _countRemaining and does not start a second one. When a run finishes,
 * it starts the next run if the count is still above zero. The XP amounts come from UpdateChecker
 * when Start runs.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
	using MovementEffects;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public partial class KillRewardShower : MonoBehaviour
	{
		public RectTransform xpText;
		public Text showXpText;
		public Image bg;

		private bool _isRunning;
		/// <summary>
		/// Number of rewards still to show, including the one playing. Zero means no animation
		/// coroutine is running.
		/// </summary>
		private int _countRemaining;
		private int _perkillXp;
		private int _perHeadshotXp;

		private bool _startCalled;
		public bool showKillReward = true;
		public float animationStartDelay = 0.1f;
		public float textStartScaleTime = 0.3f;
		public float textMidScaleTime = 0.3f;
		public float textFinalScaleTime = 0.3f;
		public float textMinScale;
		public float textMaxScale = 2.0f;
		public float textMidScale = 0.7f;
		public LeanTweenType tweenType1 = LeanTweenType.easeOutQuad;
		public LeanTweenType tweenType2 = LeanTweenType.easeOutQuad;
		public LeanTweenType tweenType3 = LeanTweenType.easeOutBack;

		public float bgFadeTime = 0.3f;
		public float bgMinAlpha;
		public float bgMaxAlpha = 1f;

		private void Start()
		{
			_startCalled = true;
			_perkillXp = UpdateChecker.Instance.XpPerKill1;
			_perHeadshotXp = UpdateChecker.Instance.XpPerHeadShot;
		}

		public void ShowKillReward(bool isHeadShot)
		{
			if (showKillReward)
			{
				if (_countRemaining > 0)
				{
					// An animation is already playing. It will start this one when it finishes, so
					// queued rewards play one after another.
					_countRemaining++;
				}
				else
				{
					_countRemaining++;
					// The coroutine is cancelled if this object is destroyed.
					Timing.RunCoroutine(RewardAnimator(isHeadShot).CancelWithDestroy(gameObject));
				}
			}
		}

		private IEnumerator<float> RewardAnimator(bool isHeadShot)
		{
			yield return Timing.WaitForSeconds(animationStartDelay);
			// Start may not have run yet, because the object is only activated a few lines below.
			// In that case the XP values are loaded here.
			if (!_startCalled)
			{
				Start();
			}
			showXpText.text = "+" + (isHeadShot ? _perHeadshotXp : _perkillXp) + "XP";
			gameObject.SetActive(true);
			_tempColor = bg.color;
			_tempColor.a = bgMinAlpha;
			bg.color = _tempColor;
			xpText.transform.localScale = Constants.vector3One*textMinScale;
			LeanTween.alpha(bg.rectTransform, 1f, bgFadeTime);
			// With default times the text starts growing 0.075 s into the 0.3 s background fade.
			yield return Timing.WaitForSeconds(bgFadeTime/4);
			LeanTween.scale(xpText.gameObject, Constants.vector3One*textMaxScale, textStartScaleTime).setEase(tweenType1)
			         .setOnComplete(
				         () =>
				         {
					         LeanTween.scale(xpText.gameObject, Constants.vector3One*textMidScale, textMidScaleTime)
					                  .setEase(tweenType2).setOnComplete(
						                  () =>
						                  {
							                  LeanTween.alpha(bg.rectTransform, 0f, textFinalScaleTime);
							                  LeanTween.scale(
								                  xpText.gameObject, Constants.vector3One, textFinalScaleTime)
							                           .setEase(tweenType3);
						                  });
				         });

			// Waits out the three chained tweens, 0.9 s with defaults, plus 0.2 s. A whole reward
			// takes about 1.33 s with default times.
			yield return Timing.WaitForSeconds(textFinalScaleTime + textMidScaleTime + textStartScaleTime);
			yield return Timing.WaitForSeconds(0.2f);

			xpText.transform.localScale = Constants.vector3Zero;
			_tempColor.a = 1;
			bg.color = _tempColor;
			yield return Timing.WaitForSeconds(0.05f);

			LeanTween.alpha(bg.rectTransform, 0f, 0.05f);
			
			// The finishing run either starts the next queued reward or hides the panel when none
			// remain.
			_countRemaining--;
			if (_countRemaining > 0)
			{
				Timing.RunCoroutine(RewardAnimator(isHeadShot).CancelWithDestroy(gameObject));
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
}
