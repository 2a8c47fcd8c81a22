using System.Collections;
using System.Collections.Generic;
using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Drives the tutorial battle. The player and two targets (AI players that stand still) are
    /// spawned at the maze's first three spawn points, unless the scene already lists the
    /// targets. The steps, kept in TutorialManager.tutorialStepNumber:
    /// 1 aim at the first target (the arrow marks it), 2 shoot it down, 3 aim at the second
    /// target, 4 shoot it down, 5 both are down and the way to the gate is open. TutorialManager
    /// moves on from 1 and 3 when the player aims at the right target; the targets' deaths move
    /// on from 2 and 4.
    /// </summary>
    public class TutorialGamePlay : MonoBehaviour
    {
        public List<PlayerManager> targetPlayer = new List<PlayerManager>();
        public GameObject targetPlayerArrow;

        /// <summary>
        /// How high above a target the arrow is placed.
        /// </summary>
        public float arrowHeight = 3f;

        /// <summary>
        /// Enters a step of the tutorial ("case" of the step switch).
        /// </summary>
        public void TutorialSwitchCash(int step)
        {
            if (TutorialManager.Instance)
            {
                TutorialManager.Instance.tutorialStepNumber = step;
            }

            switch (step)
            {
                case 1:
                    ShowArrowOver(targetPlayer[0]);
                    break;
                case 3:
                    ShowArrowOver(targetPlayer[1]);
                    break;
                case 5:
                    targetPlayerArrow.gameObject.SetActive(false);
                    // Back in the menu the loading screen closes by itself.
                    if (MainMenuManager.Instance)
                    {
                        MainMenuManager.Instance.TutorialCompleted();
                    }
                    break;
            }
        }

        private void ShowArrowOver(PlayerManager target)
        {
            if (target == null)
            {
                return;
            }
            targetPlayerArrow.transform.position = target.transform.position + Vector3.up * arrowHeight;
            targetPlayerArrow.gameObject.SetActive(true);
        }

        /// <summary>
        /// A target went down: the first one leads to the second target, both to the gate.
        /// </summary>
        private void OnTargetDied()
        {
            bool firstDown = targetPlayer.Count > 0 && targetPlayer[0] != null && !targetPlayer[0].IsAlive();
            bool secondDown = targetPlayer.Count > 1 && targetPlayer[1] != null && !targetPlayer[1].IsAlive();
            int step = TutorialManager.Instance ? TutorialManager.Instance.tutorialStepNumber : 0;

            if (firstDown && secondDown)
            {
                if (step < 5)
                {
                    TutorialSwitchCash(5);
                }
            }
            else if (firstDown && step < 3)
            {
                TutorialSwitchCash(3);
            }
        }

        private void SpawnPlayers()
        {
            PlayerManager playerPrefab = PrefabManager.Instance.GetOfflinePlayerPrefab();
            if (playerPrefab == null)
            {
                DebugHelper.Log("No player prefab to start the tutorial with", GetType().Name);
                return;
            }
            PlayerManager localPlayer = Instantiate(playerPrefab, GameManager.Instance.GetSpawnPositionAt(0), Quaternion.identity);
            localPlayer.isInTutorial = true;

            // The AI prefab is made from the same prefab, so it is fetched only after the local
            // player has been copied.
            PlayerManager targetPrefab = PrefabManager.Instance.GetAIPlayerPrefab();
            for (int i = 0; i < 2; i++)
            {
                PlayerManager target = Instantiate(targetPrefab, GameManager.Instance.GetSpawnPositionAt(i + 1), Quaternion.identity);
                target.isTutorialEnemy = true;
                targetPlayer.Add(target);
            }
        }

        /// <summary>
        /// Waits a frame so the GameManager has set up the maze, and starts the steps once the
        /// player is ready.
        /// </summary>
        private IEnumerator Start()
        {
            targetPlayerArrow.gameObject.SetActive(false);
            yield return null;
            while (GameManager.Instance == null)
            {
                yield return null;
            }

            targetPlayer.RemoveAll(target => target == null);
            if (targetPlayer.Count == 0)
            {
                SpawnPlayers();
            }

            for (int i = 0; i < targetPlayer.Count; i++)
            {
                targetPlayer[i].playerDied += OnTargetDied;
            }

            while (GameManager.Instance.LocalPlayer == null)
            {
                yield return null;
            }
            TutorialSwitchCash(1);
        }

        private void OnDestroy()
        {
            for (int i = 0; i < targetPlayer.Count; i++)
            {
                if (targetPlayer[i] != null)
                {
                    targetPlayer[i].playerDied -= OnTargetDied;
                }
            }
        }
    }
}
