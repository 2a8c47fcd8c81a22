using System;
using System.Collections.Generic;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	public partial class UIAnimation
	{
		public List<PositionAnimationParameters> positionParameters;
		public List<RotationAnimationParameters> rotationParameters;

		/// <summary>
		/// An element that slides in: it waits pAnimationStartDelay seconds, appears and moves
		/// from currentPosition to destinationPosition in positionAnimationTime seconds.
		/// </summary>
		[Serializable]
		public class PositionAnimationParameters
		{
			public GameObject uiElement;
			public Vector3 currentPosition;
			public Vector3 destinationPosition;
			public float positionAnimationTime = 0.5f;
			public LeanTweenType positionTweenType = LeanTweenType.easeOutQuad;
			public float pAnimationStartDelay;
		}

		/// <summary>
		/// An element that turns: after rAnimationStartDelay seconds it rotates from
		/// currentRotation to destinationRotation (Euler angles) in rotationAnimationTime seconds.
		/// </summary>
		[Serializable]
		public class RotationAnimationParameters
		{
			public GameObject uiElement;
			public Vector3 currentRotation;
			public Vector3 destinationRotation;
			public float rotationAnimationTime = 0.5f;
			public LeanTweenType rotationTweenType = LeanTweenType.easeOutQuad;
			public float rAnimationStartDelay;
		}
	}
}
