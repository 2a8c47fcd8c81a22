/*
 * Sweeps a glow image sideways between startValue and destinationValue with linear tweens,
 * mirroring it horizontally at each end. OnEnable loads the sprite and starts the first leg. Each
 * leg's completion schedules the other leg after glowMovementDelay, and glowMovementStart stops
 * the chain once OnDisable clears it. OnDisable parks the glow at destinationValue, cancels the
 * tweens and unloads the image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
	public class JoinAnimation : MonoBehaviour
	{
		public float destinationValue = 195f;

		public float startValue = -195f;

		public float glowMovementTime = 5f;

		public float glowMovementDelay = 0f;

		public bool looping = true;

		public Image Glowimage;

		private bool glowMovementStart;

		public string spritePath = "UI/Glow";

		private LTDescr _moveglowdestinationLTDescr;

		private LTDescr _moveglowstartpointLTDescr;

		private void OnEnable()
		{
			Glowimage = GetComponent<Image>();
			MainMenuManager.Instance.LoadSprite(Glowimage, string.Empty + spritePath);
			Glowimage.rectTransform.pivot = new Vector2(0.5f, 0.5f);
			glowMovementStart = true;
			MoveGlowDestination();
		}

		private void OnDisable()
		{
			Glowimage.transform.localPosition = new Vector3(destinationValue, -28.5f, 0f);
			glowMovementStart = false;
			if (_moveglowdestinationLTDescr != null)
			{
				LeanTween.cancel(_moveglowdestinationLTDescr.uniqueId);
			}
			if (_moveglowstartpointLTDescr != null)
			{
				LeanTween.cancel(_moveglowstartpointLTDescr.uniqueId);
			}
			MainMenuManager.Instance.UnloadResourceImage(Glowimage);
		}

		private void MoveGlowDestination()
		{
			if (glowMovementStart)
			{
				// The first leg starts from wherever the glow sits; after a disable that is
				// destinationValue, so this leg covers no distance.
				_moveglowdestinationLTDescr = LeanTween.moveLocalX(Glowimage.gameObject, destinationValue, glowMovementTime).setEase(LeanTweenType.linear).setOnComplete((Action)delegate
				{
					Glowimage.transform.localScale = new Vector3(-1f, 1f, 1f);
					this.InvokeAction(MoveGlowStartPoint, glowMovementDelay);
					_moveglowdestinationLTDescr = null;
				});
			}
		}

		private void MoveGlowStartPoint()
		{
			if (glowMovementStart)
			{
				_moveglowstartpointLTDescr = LeanTween.moveLocalX(Glowimage.gameObject, startValue, glowMovementTime).setEase(LeanTweenType.linear).setOnComplete((Action)delegate
				{
					// With looping off, the glow stays at startValue and remains mirrored.
					if (looping)
					{
						Glowimage.transform.localScale = new Vector3(1f, 1f, 1f);
						this.InvokeAction(MoveGlowDestination, glowMovementDelay);
						_moveglowstartpointLTDescr = null;
					}
				});
			}
		}
	}
}
