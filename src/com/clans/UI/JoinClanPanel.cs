using UnityEngine;

namespace com.clans.UI
{
    /// <summary>
    /// The join-a-clan sub-panel of the clan window (ClanPanel.ChangeClanPanels).
    /// </summary>
    public class JoinClanPanel : MonoBehaviour
    {
    }
}
