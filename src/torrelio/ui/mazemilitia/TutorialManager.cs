/*
 * Moves the tutorial forward when the player aims at the expected target for the current step,
 * through one shared instance.
 */
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    public class TutorialManager : MonoBehaviour
    {
        public static TutorialManager Instance;
        public TutorialGamePlay tutorialGamePlay;
        public int tutorialStepNumber;
        void Awake()
        {
            // The first instance to wake is kept, and later ones don't replace it.
            if (Instance == null)
            {
                Instance = this;
            }
        }
        public void PlayerAimCallback(PlayerManager targetPlayer)
        {
            if (tutorialStepNumber == 1 && targetPlayer == tutorialGamePlay.targetPlayer[0])
            {
                tutorialGamePlay.TutorialSwitchCash(2);
            }
            else if (tutorialStepNumber == 3 && targetPlayer == tutorialGamePlay.targetPlayer[1])
            {
                tutorialGamePlay.TutorialSwitchCash(4);
            }
            // The target arrow is hidden on every aim callback, even when no step matches.
            tutorialGamePlay.targetPlayerArrow.gameObject.SetActive(false);
        }
    }
}
