using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// One player's row on the end-of-round scoreboard and on the respawn screen. The border is
    /// the row's first child: it marks the local player's row.
    /// </summary>
    public class ScoreboardPlayer : MonoBehaviour
    {
        public Image border;

        [Header("Rank medals")]
        public Image first;
        public Image second;
        public Image third;

        [Header("Texts")]
        public Text rankText;
        public Text playerNameText;
        public Text deathText;
        public Text killsText;
        public Text headShotText;

        [Header("Special kills")]
        public Text grenadeKill;
        public Text remoterKill;
        public Text longShot;
        public Text revenge;
        public Text meleeKill;
        public Text survivor;
        public Text doubleKill;
        public Text tripleKill;
        public Text multiKill;
        public Text ultraKill;
        public Text killingSpree;
        public Text bloodThirsty;
        public Text rampage;
        public Text dominating;
        public Text unstoppable;
        public Text godLike;
    }
}
