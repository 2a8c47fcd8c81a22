/*
 * Holds the UI references for one kill-feed row, filled by DeadInformationPanel; on destroy it
 * clears the weapon image's sprite reference.
 */
using DigitalRubyShared;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class DeadInformation : MonoBehaviour
    {
        public Transform myTransform;

        public Text shooterPlayerNameText;

        public Text victimPlayerNameText;

        public Image gunUsedByShooteImage;

        public Image headShotImage;

        private void OnDestroy()
        {
            if (gunUsedByShooteImage != null)
            {
                gunUsedByShooteImage.sprite = null;
            }
        }
    }
}
