using UnityEngine;

namespace com.clans.UI
{
    /// <summary>
    /// The clan-war sub-panel of the clan window (ClanPanel.ChangeClanPanels).
    /// </summary>
    public class MyClanWarPanel : MonoBehaviour
    {
    }
}
