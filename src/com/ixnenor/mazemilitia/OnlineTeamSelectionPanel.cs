using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The online panel for choosing a team.
    /// </summary>
    public class OnlineTeamSelectionPanel : MonoBehaviour
    {
    }
}
