/*
 * A row in the chat player list. RefreshData shows the assigned PhotonPlayer's nickname and clears
 * the toggle, so photonPlayer must be set first. OnToggleChanged shows the background only while
 * the toggle is on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class ChatingPlayer : MonoBehaviour
    {
        public Toggle playerToggle;

        public Text playerName;

        public Image bg;

        public PhotonPlayer photonPlayer;

        public void OnToggleChanged()
        {
            bg.enabled = playerToggle.isOn;
        }

        public void RefreshData()
        {
            playerName.text = photonPlayer.NickName;
            playerToggle.isOn = false;
        }
    }
}
