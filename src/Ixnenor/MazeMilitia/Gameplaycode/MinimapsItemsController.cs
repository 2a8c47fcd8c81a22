namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The minimap icons that belong to another player: shown while that player is alive,
    /// hidden while dead, and hidden for good once the player leaves the match.
    /// </summary>
    public class MinimapsItemsController : MonoBehaviour
    {
        public List<bl_MiniMapItem> minimapItems = new List<bl_MiniMapItem>();

        private bool _isStopped;

        public void OnPlayerDied()
        {
            ShowItems(false);
        }

        public void OnPlayerRespawn()
        {
            if (!_isStopped)
            {
                ShowItems(true);
            }
        }

        /// <summary>
        /// Hides every icon and keeps them hidden; later respawns do not bring them back.
        /// </summary>
        public void StopShowItemsOnMinimap()
        {
            _isStopped = true;
            ShowItems(false);
        }

        private void ShowItems(bool show)
        {
            for (int i = 0; i < minimapItems.Count; i++)
            {
                // Icons can be destroyed with their own objects before this player is.
                if (minimapItems[i] == null)
                {
                    continue;
                }

                if (show)
                {
                    minimapItems[i].ShowItem();
                }
                else
                {
                    minimapItems[i].HideItem();
                }
            }
        }
    }
}
