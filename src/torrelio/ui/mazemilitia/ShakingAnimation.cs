/*
 * Rocks shakeObject's local rotation toward destinationValue with an elastic ping-pong of
 * shakCount loops. After each run it resets the rotation to zero and schedules the next run,
 * repeating while enabled. OnDisable cancels the tween and restores startValue's rotation.
 */
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	public partial class ShakingAnimation : MonoBehaviour
	{
		public float shakingSpeed = 0.5f;

		public int shakingDelay = 4;

		public RectTransform shakeObject;

		public int shakCount = 3;

		public LTDescr shakSLTDescr;

		public LTDescr shakRLTDescr;

		private void OnEnable()
		{
			StartShaking(0);
		}

		private void OnDisable()
		{
			if (shakSLTDescr != null)
			{
				LeanTween.cancel(shakSLTDescr.uniqueId);
				shakSLTDescr = null;
			}
			if (shakRLTDescr != null)
			{
				LeanTween.cancel(shakRLTDescr.uniqueId);
				shakRLTDescr = null;
			}
			shakeObject.transform.localRotation = Quaternion.Euler(startValue);
		}

		public void StartShaking(int delay)
		{
			// The first run has no delay; every rescheduled run waits shakingDelay seconds and
			// then snaps to startValue.
			shakSLTDescr = LeanTween.rotateLocal(shakeObject.gameObject, destinationValue, shakingSpeed).setDelay(delay).setOnStart((System.Action)delegate
			{
				shakeObject.transform.localRotation = Quaternion.Euler(startValue);
			})
				.setEase(LeanTweenType.easeInElastic)
				.setLoopPingPong(shakCount)
				.setOnComplete((System.Action)delegate
			{
				shakSLTDescr = null;
				shakeObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
				StartShaking(shakingDelay);
			});
		}
	}
}
