namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;

    /// <summary>
    /// Sits on a renderer of a player's body. When a camera starts or stops seeing it, the local
    /// player is told that this player came into or left its view (PlayerVisible), which turns
    /// the laser's auto fire on while anyone is in view. The local player's own body is not told.
    /// </summary>
    public class PlayerVisibilityNotifier : MonoBehaviour
    {
        private void OnBecameVisible()
        {
            Notify(true);
        }

        private void OnBecameInvisible()
        {
            Notify(false);
        }

        private void Notify(bool visible)
        {
            PlayerManager player = GetComponentInParent<PlayerManager>();
            PlayerManager localPlayer = GameManager.Instance ? GameManager.Instance.LocalPlayer : null;
            if (player && localPlayer && player != localPlayer)
            {
                localPlayer.PlayerVisible(player.gameObject, visible);
            }
        }
    }
}
