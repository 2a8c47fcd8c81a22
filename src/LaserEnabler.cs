/*
 * Turns its LaserBeam component back on whenever that beam raises its scriptDisable event.
 */
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

public class LaserEnabler : MonoBehaviour
{
	private void EnableLaserBeam()
	{
		var laserBeam = GetComponent<LaserBeam>();
		laserBeam.enabled = true;
	}

	private void Start()
	{
		var laserBeam = GetComponent<LaserBeam>();

		laserBeam.scriptDisable += () => { EnableLaserBeam(); };
	}
}
