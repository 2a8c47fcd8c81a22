using ClanServer;
using com.clans.UI;
using UnityEngine;

namespace com.clans.server
{
    /// <summary>
    /// The clan server's player requests. The players asked for by the clan detail panel come
    /// back to it as a JSON array of member records (TopClanMemberParser.TopClanMember).
    /// </summary>
    public class UserManager : MonoBehaviour
    {
        public static UserManager Instance;

        [Header("Answer Receivers")]
        public TopClanDetailPanel topClanDetailPanel;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        /// <summary>
        /// Asks for the players whose ids the JSON array names.
        /// </summary>
        public void GetUserData(string userIds)
        {
            ClanServerClient.GetUsers(userIds, OnUserDataReceived, OnRequestFailed);
        }

        void OnUserDataReceived(string jsonData)
        {
            // The panel ignores an answer that arrives after it was closed.
            if (topClanDetailPanel != null)
                topClanDetailPanel.SetClanMembers(jsonData);
        }

        void OnRequestFailed(string error)
        {
            DebugHelper.LogError("Clan members not received: " + error);
        }
    }
}
