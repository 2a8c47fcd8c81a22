using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The settings panel: music volume (0 to 10), look sensitivity and the online region. The
    /// changes apply at once and are saved when the panel is closed.
    /// </summary>
    public class SettingScript : MonoBehaviour
    {
        public Slider musicVolumeSlider;
        public Slider sensitivitySlider;
        public Text regionText;

        void OnEnable()
        {
            GameSettings settings = DataManager.Instance.Gamedata.gameSettings;
            musicVolumeSlider.value = settings.musicVolume;
            sensitivitySlider.value = settings.mouseSensitivity;
            regionText.text = GetRegionName(settings.regionCode);
        }

        public void OnMusicVolumeChanged(float volume)
        {
            DataManager.Instance.Gamedata.gameSettings.musicVolume = volume;
            AudioManager.Instance.SetCategoryVolume("Music", volume / 10f);
        }

        public void OnSensitivityChanged(float sensitivity)
        {
            DataManager.Instance.Gamedata.gameSettings.mouseSensitivity = sensitivity;
        }

        /// <summary>
        /// Takes a region's name as GetRegionName gives it: "ASIA", "EUROPE" or "USA".
        /// </summary>
        public void OnRegionSelected(string regionName)
        {
            DataManager.Instance.SetCloudRegion(regionName);
            regionText.text = GetRegionName(DataManager.Instance.Gamedata.gameSettings.regionCode);
        }

        public void OnCloseButtonPressed()
        {
            DataManager.Instance.SaveGameData();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The name of a Photon region as the player sees it, e.g. "EUROPE" for eu.
        /// </summary>
        public string GetRegionName(CloudRegionCode regionCode)
        {
            switch (regionCode)
            {
                case CloudRegionCode.asia:
                    return "ASIA";
                case CloudRegionCode.eu:
                    return "EUROPE";
                case CloudRegionCode.us:
                    return "USA";
                default:
                    return regionCode.ToString().ToUpper();
            }
        }
    }
}
