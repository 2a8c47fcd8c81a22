/*
 * Holds references to the UI parts of one leaderboard row, which FBLeaderboard fills in.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class FBLeaderboardPlayer : MonoBehaviour
    {
        public RawImage profilePic;
        public Text playerNameText;
        public Text rankText;
        public Text killsText;
    }
}
