using UnityEngine;

namespace com.clans.UI
{
    /// <summary>
    /// One member row of the clan detail panel (TopClanDetailPanel.SetClanMembers instantiates it).
    /// </summary>
    public class TopClanDetailMemberPrefab : MonoBehaviour
    {
    }
}
