using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
	public partial class TransformSyncUnet
	{
		/// <summary>
		/// Position and whole rotation, as the server rebroadcasts them.
		/// </summary>
		public delegate void TSync(Vector3 pos, Quaternion rot);

		/// <summary>
		/// Position and yaw only.
		/// </summary>
		public delegate void TSyncCompressed(Vector3 pos, float yRot);

		/// <summary>
		/// Position, the view's pitch and the yaw.
		/// </summary>
		public delegate void TSyncCompressed360(Vector3 pos, float xRot, float yRot);
	}
}
