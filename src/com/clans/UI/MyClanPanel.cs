using UnityEngine;

namespace com.clans.UI
{
    /// <summary>
    /// The player's own clan sub-panel of the clan window (ClanPanel.ChangeClanPanels).
    /// </summary>
    public class MyClanPanel : MonoBehaviour
    {
    }
}
