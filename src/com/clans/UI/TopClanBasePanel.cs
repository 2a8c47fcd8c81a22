using UnityEngine;

namespace com.clans.UI
{
    /// <summary>
    /// The top-clans list shown in the top clan panel (TopClanPanel switches it with the clan detail panel).
    /// </summary>
    public class TopClanBasePanel : MonoBehaviour
    {
    }
}
