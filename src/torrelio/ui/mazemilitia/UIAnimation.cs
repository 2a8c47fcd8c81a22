/*
 * Drives lists of position and rotation tweens on UI elements from inspector parameters. Each
 * enable schedules every entry after its own start delay. Position entries activate their element
 * as the move starts and ease it to destinationPosition; rotation entries ease it to
 * destinationRotation. Each disable snaps elements back to currentPosition and currentRotation and
 * hides the moved ones, so the next enable replays from the same start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
	public partial class UIAnimation : MonoBehaviour
	{
		public UIAnimation()
		{
			positionParameters = new List<PositionAnimationParameters>();
			rotationParameters = new List<RotationAnimationParameters>();
		}

		private void OnEnable()
		{
			StartAnimations();
		}

		private void OnDisable()
		{
			ResetObjects();
		}

		private void StartAnimations()
		{
			for (int i = 0; i < positionParameters.Count; i++)
			{
				// The per-iteration copy is needed because a lambda capturing the for variable
				// would see its final value, and every callback would then index past the list.
				int index = i;
				this.InvokeAction((Action)delegate
				{
					StartPositionAnimation(positionParameters[index]);
				}, positionParameters[index].pAnimationStartDelay);
			}
			for (int j = 0; j < rotationParameters.Count; j++)
			{
				int index = j;
				this.InvokeAction((Action)delegate
				{
					StartRotationAnimation(rotationParameters[index]);
				}, rotationParameters[index].rAnimationStartDelay);
			}
		}

		private void ResetObjects()
		{
			for (int i = 0; i < positionParameters.Count; i++)
			{
				int index = i;
				ResetPosition(positionParameters[index]);
			}
			for (int j = 0; j < rotationParameters.Count; j++)
			{
				int index = j;
				ResetRotation(rotationParameters[index]);
			}
		}

		private void StartPositionAnimation(PositionAnimationParameters uiAnimationsParameter)
		{
			LeanTween.moveLocal(uiAnimationsParameter.uiElement, uiAnimationsParameter.destinationPosition, uiAnimationsParameter.positionAnimationTime).setEase(uiAnimationsParameter.positionTweenType).setOnStart((System.Action)delegate
			{
				uiAnimationsParameter.uiElement.SetActive(true);
			});
		}

		private void ResetPosition(PositionAnimationParameters uiAnimationsParameter)
		{
			uiAnimationsParameter.uiElement.transform.localPosition = uiAnimationsParameter.currentPosition;
			uiAnimationsParameter.uiElement.SetActive(false);
		}

		public void StartRotationAnimation(RotationAnimationParameters uiAnimationsParameter)
		{
			// Rotation entries are only turned; they are never shown or hidden.
			LeanTween.rotateLocal(uiAnimationsParameter.uiElement, uiAnimationsParameter.destinationRotation, uiAnimationsParameter.rotationAnimationTime).setEase(uiAnimationsParameter.rotationTweenType);
		}

		public void ResetRotation(RotationAnimationParameters uiAnimationsParameter)
		{
			uiAnimationsParameter.uiElement.transform.localEulerAngles = uiAnimationsParameter.currentRotation;
		}
	}
}
