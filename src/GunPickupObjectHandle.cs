/*
 * Hides its own GameObject a set number of seconds after each enable, using a MovementEffects
 * coroutine whose handle is killed on disable and before every restart, so only one timer runs at
 * a time.
 */
using MovementEffects;
using System.Collections.Generic;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

public class GunPickupObjectHandle : MonoBehaviour
{
    CoroutineHandle gunPickupCoroutine;

    public float onTimeValue = 5.0f;

    void OnEnable()
    {
        // Killing the old handle first means a quick disable and re-enable restarts the full
        // onTimeValue wait instead of leaving an earlier timer to hide the object early.
        Timing.KillCoroutines(gunPickupCoroutine);
        gunPickupCoroutine = Timing.RunCoroutine(GunPickUpTimer());
    }

    void OnDisable()
    {
        Timing.KillCoroutines(gunPickupCoroutine);
    }

    IEnumerator<float> GunPickUpTimer()
    {
        yield return Timing.WaitForSeconds(onTimeValue);
        gameObject.SetActive(false);

    }
}
