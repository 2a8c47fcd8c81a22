using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
	public class smoothLookAt : MonoBehaviour {
		
		public Transform target;
		public float damping = 6.0f;
		
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void LateUpdate () {
			// target must be set. Each frame the object turns a fraction of the way toward it,
			// about 10% at damping 6 and 60 fps.
			var rotation = Quaternion.LookRotation(target.position - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);	
		}
	}
}
