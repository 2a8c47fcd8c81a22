/*
 * Fills the profile statistics panel from the saved game data each time it is enabled and shows
 * the weapon with the highest kill count, loading its sprite by name and unloading it again when
 * the panel is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    public class PlayerProfileStatistics : MonoBehaviour
    {
        public Text gamePlayedText;
        public Text killsText;
        public Text deathKillsText;
        public Text victoriesText;
        public Text bestWeaponNameText;
        public Text missionCompletedText;
        public Image bestWeaponImage;
        public Text nobestWeaponText;

        void OnEnable()
        {
            gamePlayedText.text = (DataManager.Instance.Gamedata.GamesPlayed).ToString();
            killsText.text = (DataManager.Instance.Gamedata.Kills).ToString();
            deathKillsText.text = (DataManager.Instance.Gamedata.Deaths).ToString();
            victoriesText.text =  (DataManager.Instance.Gamedata.Victories).ToString(); 
            missionCompletedText.text = (DataManager.Instance.Gamedata.CompletedMissions.Count).ToString();
            GetBestWeapon();
        }

        void OnDisable()
        {
            MainMenuManager.Instance.UnloadResourceImage(bestWeaponImage);
        }

        private void GetBestWeapon()
        {
            // The lookup runs only when the kill-count list has entries; otherwise gunName stays
            // null and the no-weapon text is shown.
            string gunName = null;
            if (DataManager.Instance.Gamedata.killCount.customList.Count > 0) { gunName = DataManager.Instance.Gamedata.killCount.FindKeyOfMaxValue(); }
            if (!string.IsNullOrEmpty(gunName))
            {
                bestWeaponImage.gameObject.SetActive(true);
                nobestWeaponText.gameObject.SetActive(false);
                MainMenuManager.Instance.LoadSprite(bestWeaponImage, "GunImage/" + gunName);
                // The same gun name keys both the sprite path under GunImage and the display name
                // looked up in spacevalaNam.
                bestWeaponNameText.text = ": "+DataManager.Instance.spacevalaNam[gunName];
            }
            else
            {
                // Clearing the label keeps an earlier weapon's name from showing.
                bestWeaponNameText.text = string.Empty;
                bestWeaponImage.gameObject.SetActive(false);
                nobestWeaponText.gameObject.SetActive(true);
            }
        }
    }
}
