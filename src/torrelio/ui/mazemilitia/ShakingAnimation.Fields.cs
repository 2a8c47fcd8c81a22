using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	public partial class ShakingAnimation
	{
		/// <summary>
		/// Local rotations, as Euler angles, that the object rocks between: tilted one way, then
		/// the other, about the axis facing the screen.
		/// </summary>
		public Vector3 startValue = new Vector3(0f, 0f, -10f);
		public Vector3 destinationValue = new Vector3(0f, 0f, 10f);
	}
}
