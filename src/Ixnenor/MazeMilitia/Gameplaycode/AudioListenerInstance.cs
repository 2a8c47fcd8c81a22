/*
 * Each LateUpdate, copies the target's world position into this object's local position so it
 * trails the target. The first instance registers itself and survives scene loads.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
	public class AudioListenerInstance : MonoBehaviour
	{
		public static AudioListenerInstance Instance;

		public Transform target;
		Transform _myTransform;

		void Awake()
		{
			if (Instance == null)
			{
				Instance = this;
				DontDestroyOnLoad(gameObject);
			}

			_myTransform = transform;
		}

		void LateUpdate()
		{
			if (target != null) {
				_myTransform.localPosition = target.position;
			}
		}
	}
}
