/*
 * Tracks a task that needs a number of kills within a limited number of rounds. Kills come from
 * the local player's killedEnemy event, and round ends come from the game manager's
 * roundLimitReached event. The round counter is persisted under a key built from the kill target
 * and the round limit, so it survives restarts. When the limit is reached, both counts and the
 * task value are reset; on success the key is deleted and the handlers unsubscribe.
 */
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class KillInRoundsTask : MissionTasksCommon
    {
        private int totalKillsRequired;
        private int kills = 0;
        private TaskCompletionRules completionRule;
        private int completeInRounds;
        /// <summary>
        /// Round ends counted in the current window, mirrored to the persisted key.
        /// </summary>
        int rounds;


        public override void Initialize(int index, float requiredValue, TaskCompletionRules rule,
            string requiredGun = null, int inRounds = -1)
        {
            totalKillsRequired = (int) requiredValue;
            completionRule = rule;
            completeInRounds = inRounds;
            kills = (int) MissionsManager.Instance.GetCurrentValueOfParameter(index);
            // With no kills recorded and no stored counter, a counter of 0 is created; otherwise
            // the saved counter is read. For 10 kills in 3 rounds the key is "10killsin3".
            if (kills <= 0 && !(DataManager.Instance.ExistsData(totalKillsRequired + "killsin" + completeInRounds, true)))
            {
                DataManager.Instance.SaveData(0, totalKillsRequired + "killsin" + completeInRounds, true);
            }
            else
            {
                rounds = DataManager.Instance.LoadData<int>(totalKillsRequired + "killsin" + completeInRounds, true);
            }

            base.Initialize(index, 0, TaskCompletionRules.Greater_Or_Equal);
        }

        public override void RegisterMethods()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.roundLimitReached += OnRoundCompleted;
                GameManager.Instance.LocalPlayer.killedEnemy += OnKilledEnemy;
            }
        }

        public override void DeregisterMethods()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.roundLimitReached -= OnRoundCompleted;
                GameManager.Instance.LocalPlayer.killedEnemy -= OnKilledEnemy;
            }
        }


        void OnRoundCompleted()
        {
            if (GameManager.Instance && GameManager.Instance.LocalPlayer)
            {
                rounds++;
                // With a limit of 3, the third round end brings rounds to 3. That restarts the
                // window with zero kills and records the task as 0 and not completed.
                if (rounds >= completeInRounds)
                {
                    rounds = 0;
                    kills = 0;
                    MissionsManager.Instance.ModifyTaskValue(TaskIndex, 0, false);
                }

                DataManager.Instance.SaveData(rounds, totalKillsRequired + "killsin" + completeInRounds, true);
            }
        }

        void OnKilledEnemy()
        {
            kills++;

            var isChallenegSatisfied = rounds <= completeInRounds &&
                                       MissionsManager.Instance.IsConditionSatisfied(completionRule, kills,
                                           totalKillsRequired);
            MissionsManager.Instance.ModifyTaskValue(TaskIndex, kills, isChallenegSatisfied);
            if (isChallenegSatisfied)
            {
                DataManager.Instance.DeleteData(totalKillsRequired + "killsin" + completeInRounds, true);
                DeregisterMethods();
            }
        }
    }
}
