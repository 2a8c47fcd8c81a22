using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// Holds this device's Firebase Cloud Messaging token, the one recorded for the player in
    /// DynamoDB. Logout (MyFB.InitiateLogout) deletes that record with it, and falls back to the
    /// "fcmToken" preference when no token was received in this session.
    /// </summary>
    public class SendToDB : MonoBehaviour
    {
        public static SendToDB Instance;

        public string fcmToken;

        void Awake()
        {
            Utility.InitializeSingleton(ref Instance, this, true);
        }
    }
}
