using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The clothing colour the player chose, kept in PlayerPrefs under "ClothColorName".
    /// </summary>
    public class CharacterConfigurationData
    {
        private const string ClothColorKey = "ClothColorName";

        private static CharacterConfigurationData instance;

        public static CharacterConfigurationData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CharacterConfigurationData();
                }

                return instance;
            }
        }

        /// <summary>
        /// The name of the chosen colour button; empty until a colour is saved.
        /// </summary>
        public string ClothColorName
        {
            get
            {
                return PlayerPrefs.GetString(ClothColorKey, string.Empty);
            }
            set
            {
                PlayerPrefs.SetString(ClothColorKey, value);
                PlayerPrefs.Save();
            }
        }

        public bool IsDataSaved()
        {
            return PlayerPrefs.HasKey(ClothColorKey);
        }
    }
}
