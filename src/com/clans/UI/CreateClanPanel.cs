using UnityEngine;

namespace com.clans.UI
{
    /// <summary>
    /// The create-a-clan sub-panel of the clan window (ClanPanel.ChangeClanPanels).
    /// </summary>
    public class CreateClanPanel : MonoBehaviour
    {
    }
}
