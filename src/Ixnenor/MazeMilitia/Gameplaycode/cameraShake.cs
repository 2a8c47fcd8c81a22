/*
 * Jitters the object's local position for a set time and then restores it. ShakeCamera starts a
 * coroutine that, each frame, places the object at its starting position plus a random per-axis
 * offset between axisShakeMin and axisShakeMax, so offsets never accumulate.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode {
    using System.Collections;
    using UnityEngine;

    public partial class CameraShake : MonoBehaviour {

	    public float timeOfShake;
 	
	    void Start()
	    {
		    startPos = transform.localPosition;
	    }

	    private IEnumerator StartShake(float shakeTime = 0.2f)
	    {
		    while(shakeTime >= 0)
		    {
			    Vector3 newPos = Constants.vector3Zero;
			    newPos = startPos;
			    newPos.x += Random.Range(axisShakeMin.x,axisShakeMax.x);
			    newPos.y += Random.Range(axisShakeMin.y,axisShakeMax.y);
			    newPos.z += Random.Range(axisShakeMin.z,axisShakeMax.z);
			    transform.localPosition = newPos;
			    yield return 0;
			    shakeTime -= Time.deltaTime;
		    }
		    yield return new WaitForSeconds(0.1f);
		    transform.localPosition = startPos;

	    }

	    public void ShakeCamera()
	    {
		    // Unity cannot start a coroutine on an inactive object, so the shake is skipped
		    // instead.
		    if (gameObject.activeInHierarchy)
		    {
			    StartCoroutine(StartShake(timeOfShake));
		    }
	    }
    }
}
