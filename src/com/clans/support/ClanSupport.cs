using UnityEngine;

namespace com.clans.support
{
    /// <summary>
    /// Clan assets shared by the clan screens. A clan's logo is ClanLogo[its icon number].
    /// </summary>
    public class ClanSupport : MonoBehaviour
    {
        public static ClanSupport Instance;

        [Header("Clan Logos")]
        public Sprite[] ClanLogo;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }
    }
}
