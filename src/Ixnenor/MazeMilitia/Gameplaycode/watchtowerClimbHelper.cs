/*
 * Teleports a Player-tagged collider that enters this trigger to the climb-up or climb-down point,
 * chosen by climbingUp, behind a screen fade of 0.5 seconds each way; the move is handed to the
 * fader as a callback rather than done at once.
 */
using Managers;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class WatchTowerClimbHelper : MonoBehaviour
    {

        public Transform climbUpTeleportPoint;

        public Transform climbDownTeleportPoint;

        public bool climbingUp;

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                // If the chosen point is unset, nothing happens; a climb-up helper never falls
                // back to the down point.
                if (climbingUp)
                {
                    if (climbUpTeleportPoint != null)
                    {
                        torrelio.ui.mazemilitia.ScreenFader.Instance.StartFadeInOut(0.5f, 0.5f, null, delegate
                        {
                            other.transform.position = climbUpTeleportPoint.position;
                        }, null);
                    }
                }
                else if (climbDownTeleportPoint != null)
                {
                    torrelio.ui.mazemilitia.ScreenFader.Instance.StartFadeInOut(0.5f, 0.5f, null, delegate
                    {
                        other.transform.position = climbDownTeleportPoint.position;
                    }, null);
                }
            }
        }
    }
}
