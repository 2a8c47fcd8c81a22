/*
 * Pulses its own GameObject's scale between minScaleValue and maxScalValue, starting from
 * whichever end isMinToMax selects. Each tween's completion schedules the opposite leg after
 * delayScalling, as long as scalingAllowed and isLoopScalling hold. OnDisable clears
 * scalingAllowed and snaps back to the starting scale. It cancels pending tweens only when
 * isMinToMax is set.
 */
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
	public class ScaliingAnimation : MonoBehaviour
	{
		public GameObject objects;

		public float maxScalValue;

		public float minScaleValue;

		public float scallingTime;

		public float delayScalling;

		public bool isLoopScalling = true;

		public bool isMinToMax = true;

		public LeanTweenType tweenType = LeanTweenType.easeOutSine;

		private bool scalingAllowed;

		private LTDescr _scallingLTDescri;

		private LTDescr _scalling1LTDescri;

		private void OnEnable()
		{
			// objects is replaced by this GameObject on every enable, whatever was assigned in the
			// inspector.
			objects = this.gameObject;
			scalingAllowed = true;
			if (isMinToMax)
			{
				objects.transform.localScale = Vector3.one * minScaleValue;
				MinToMaxScale();
			}
			else
			{
				objects.transform.localScale = Vector3.one * maxScalValue;
				MaxToMinScale();
			}
		}

		private void OnDisable()
		{
			if (isMinToMax)
			{
				objects.transform.localScale = Vector3.one * minScaleValue;
			}
			else
			{
				objects.transform.localScale = Vector3.one * maxScalValue;
			}
			scalingAllowed = false;
			if (isMinToMax)
			{
				if (_scallingLTDescri != null)
				{
					LeanTween.cancel(_scallingLTDescri.uniqueId);
					_scallingLTDescri = null;
				}
				if (_scalling1LTDescri != null)
				{
					LeanTween.cancel(_scalling1LTDescri.uniqueId);
					_scalling1LTDescri = null;
				}
			}
		}

		public void MinToMaxScale()
		{
			// Example: min 0.9, max 1.1, scallingTime 0.5 and delay 0 give a full grow-and-shrink
			// cycle of 1 s; with isLoopScalling off, only one leg runs.
			_scallingLTDescri = LeanTween.scale(objects, Vector3.one * maxScalValue, scallingTime).setEase(tweenType).setOnComplete((System.Action)delegate
			{
				if (scalingAllowed && isLoopScalling)
				{
					this.InvokeAction(MaxToMinScale, delayScalling);
				}
				_scallingLTDescri = null;
			});
		}

		public void MaxToMinScale()
		{
			_scalling1LTDescri = LeanTween.scale(objects, Vector3.one * minScaleValue, scallingTime).setEase(tweenType).setOnComplete((System.Action)delegate
			{
				if (scalingAllowed && isLoopScalling)
				{
					this.InvokeAction(MinToMaxScale, delayScalling);
				}
				_scalling1LTDescri = null;
			});
		}
	}
}
