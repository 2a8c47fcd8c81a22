/*
 * Keeps the mission being played and its progress, persists it through DataManager and drives
 * mission completion. Task objects report through ModifyTaskValue, which updates the current
 * MissionInPlay and raises missionTaskCompleted. When every task is done, it raises
 * missionCompleted, queues the completion popup, computes stars from rounds played and records the
 * result locally and on the server. The current mission is stored under "currentMission"; an
 * unfinished mission that is switched away from is parked under "mission" plus its id and restored
 * when it is selected again.
 */
using torrelio.ui.mazemilitia;
using System;
using System.Linq;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class MissionsManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake only; later instances leave it unchanged.
        /// </summary>
        public static MissionsManager Instance;

        [HideInInspector] public MissionInPlay currentMissionInPlay; //This mission is being played

        public Action<int> missionCompleted;
        public Action<MissionTask> missionTaskCompleted;

        /// <summary>
        /// Needs a loaded mission, since it reads through currentMissionInPlay.
        /// </summary>
        public int CurrentMissionId
        {
            get { return currentMissionInPlay.missionId; }
        }

        private void OnMissionCompleted(int missionId)
        {
            missionCompleted?.Invoke(missionId);
        }

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        /// <summary>
        /// Hooks the game data save and reset events, and loads a mission only when the "Tutorial"
        /// preference is 1.
        /// </summary>
        private void Start()
        {
            DataManager.Instance.saveGameDataEvent += SaveCurrentMission;
            DataManager.Instance.resetGameDataEvent += ResetCurrentMissionData;
            if (PlayerPrefs.GetInt("Tutorial") == 1)
            {
                LoadCurrentMission();
            }
        }

        /// <summary>
        /// A missing saved mission means a first start, so mission 1 is built fresh. Otherwise the
        /// saved progress is kept and only the tasks are set up.
        /// </summary>
        public void LoadCurrentMission()
        {
            currentMissionInPlay = DataManager.Instance.LoadData<MissionInPlay>("currentMission", true);
            if (currentMissionInPlay == null)
            {
                LoadFirstMission();
            }
            else
            {
                MissionTasksInitializer.Instance.InitializeTasksInMenu();
            }
        }

        private void LoadFirstMission()
        {
            LoadMissionDataToCurrentMissionOfId(1, true);
        }

        /// <summary>
        /// Returns the current mission when the id matches, and otherwise its parked copy. A
        /// mission that was never parked but is already completed is rebuilt as fully done; any
        /// other mission gives null.
        /// </summary>
        public MissionInPlay GetMissionDataOf(int missionId)
        {
            MissionInPlay mission = currentMissionInPlay;
            if (mission.missionId != missionId)
            {
                mission = DataManager.Instance.LoadData<MissionInPlay>("mission" + missionId, true);
            }

            if (mission == null &&
                DataManager.Instance.Gamedata.CompletedMissions.Contains(missionId)) // mission has not been played and is complete.
            {
                mission = LoadMissionDataOfId(missionId, true);
            }

            return mission;
        }

        /// <summary>
        /// Any mission up to one past the number of completed missions is open: with 2 completed,
        /// missions 1 to 3 are unlocked.
        /// </summary>
        public bool IsUnlocked(int missionId)
        {
            if (missionId == currentMissionInPlay.missionId)
            {
                return true;
            }

            if (missionId <= DataManager.Instance.Gamedata.CompletedMissions.Count + 1)
            {
                return true; // Here + 1 makes next mission of the last complete(not played playing)unlocked
            }

            return false;
        }

        public void LoadNextMission()
        {
            // Having no current mission is treated as id 0, so the next one is mission 1.
            int currentId = currentMissionInPlay != null ? currentMissionInPlay.missionId : 0;

            // Nothing happens when the current id is at or past the number of configured missions.
            if (MissionsDataHolder.Instance.missionsDataList.Count >= currentId + 1)
            {
                // When every mission is complete, the mission numbered by the completed count is
                // loaded. If the next mission is already complete, the one after the completed
                // count is chosen; otherwise it is simply the next id. For example, with 5
                // missions, current 2 and missions 1 to 3 completed, mission 4 is loaded.
                if (DataManager.Instance.Gamedata.CompletedMissions.Count >=
                    MissionsDataHolder.Instance.missionsDataList.Count)
                {
                    LoadMissionDataToCurrentMissionOfId(DataManager.Instance.Gamedata.CompletedMissions.Count, false);
                }
                else if (DataManager.Instance.Gamedata.CompletedMissions.Contains(currentId + 1))
                {
                    LoadMissionDataToCurrentMissionOfId(DataManager.Instance.Gamedata.CompletedMissions.Count + 1, false);
                }
                else
                {
                    LoadMissionDataToCurrentMissionOfId(currentId + 1, false);
                }
            }
        }

        /// <summary>
        /// Builds a MissionInPlay from configuration with empty progress. With isCompleted, every
        /// task is marked done at its target value and the stars are read from CompletedMissions.
        /// </summary>
        public MissionInPlay LoadMissionDataOfId(int missionId, bool isCompleted = false)
        {
            MissionTasksData data = MissionsDataHolder.Instance.GetMissionDataOf(missionId);
            MissionInPlay mission = new MissionInPlay();
            mission.missionId = data.missionId;
            mission.missionName = data.missionName;
            for (int i = 0; i < data.missionTasks.Count; i++)
            {
                MissionTaskInPlay missionTask = new MissionTaskInPlay();
                missionTask.param = data.missionTasks[i].missionParam;
                if (isCompleted)
                {
                    missionTask.isCompleted = true;
                    missionTask.currentValue = data.missionTasks[i].value;
                }

                mission.missionTasks.Add(missionTask);
            }

            if (isCompleted)
            {
                mission.isCompleted = true;
                mission.rewardStar = DataManager.Instance.Gamedata.CompletedMissions[missionId];
            }


            return mission;
        }

        private void StoreTempMission(MissionInPlay mission)
        {
            if (mission != null)
                DataManager.Instance.SaveData(mission, "mission" + mission.missionId, true);
        }

        /// <summary>
        /// Switching away from an unfinished mission parks it first, except on a first-time load. A
        /// parked copy of the target is taken and then deleted, so only the "currentMission" entry
        /// holds it; otherwise a fresh mission is built from configuration. The result is saved as
        /// current before the tasks are set up again.
        /// </summary>
        public void LoadMissionDataToCurrentMissionOfId(int missionId, bool firstTimeLoad = false)
        {
            if (currentMissionInPlay != null && currentMissionInPlay.missionId != missionId &&
                !currentMissionInPlay.isCompleted && !firstTimeLoad)
            {
                StoreTempMission(currentMissionInPlay);
            }

            currentMissionInPlay = null;
            if (DataManager.Instance.ExistsData("mission" + missionId, true))
            {
                currentMissionInPlay = DataManager.Instance.LoadData<MissionInPlay>("mission" + missionId, true);
                DataManager.Instance.DeleteData("mission" + missionId, true);
            }

            if (currentMissionInPlay == null)
            {
                MissionTasksData data = MissionsDataHolder.Instance.GetMissionDataOf(missionId);
                currentMissionInPlay = new MissionInPlay();
                currentMissionInPlay.missionId = data.missionId;
                currentMissionInPlay.missionName = data.missionName;
                for (int i = 0; i < data.missionTasks.Count; i++)
                {
                    MissionTaskInPlay missionTask = new MissionTaskInPlay();
                    missionTask.param = data.missionTasks[i].missionParam;
                    currentMissionInPlay.missionTasks.Add(missionTask);
                }
            }

            SaveCurrentMission();
            MissionTasksInitializer.Instance.InitializeTasksInMenu();
        }

        public void SaveCurrentMission()
        {
            if (currentMissionInPlay != null)
                DataManager.Instance.SaveData(currentMissionInPlay, "currentMission", true);
        }

        /// <summary>
        /// Clears the saved current mission, the parked mission entries and the in-memory mission,
        /// so LoadCurrentMission would build mission 1 again.
        /// </summary>
        public void ResetCurrentMissionData()
        {
            DataManager.Instance.DeleteData("currentMission", true);
            int count = MissionsDataHolder.Instance.missionsDataList.Count;
            for (int i = 0; i < count; i++)
            {
                DataManager.Instance.DeleteData("mission" + i, true);
            }

            currentMissionInPlay = null;
        }

        private void OnMissionTaskCompleted(MissionTask missionTask)
        {
            missionTaskCompleted?.Invoke(missionTask);
        }

        public bool IsCurrentMissionCompleted()
        {
            return currentMissionInPlay != null && currentMissionInPlay.IsMissionCompleted();
        }

        /// <summary>
        /// Central entry point for task progress, and it does nothing when no mission is loaded.
        /// Completing one task raises missionTaskCompleted with its configured MissionTask. When
        /// all tasks are then done, analytics is logged only for a mission not yet in
        /// CompletedMissions, and the popup name is queued only once. Stars are computed before
        /// SaveCompletedMissions so that the stored result carries them.
        /// </summary>
        public void ModifyTaskValue(int index, float value, bool isTaskCompleted)
        {
            if (currentMissionInPlay != null)
            {
                currentMissionInPlay.ModifyTaskValue(index, value, isTaskCompleted);
                if (isTaskCompleted) OnMissionTaskCompleted(MissionsDataHolder.Instance.GetMissionTask(currentMissionInPlay.missionId, index));
                if (IsCurrentMissionCompleted())
                {
                    if (!DataManager.Instance.Gamedata.CompletedMissions.Contains(currentMissionInPlay.missionId))
                    {
                        Analytics.LogEventWithParam("MissionCompleted", "missionNo", currentMissionInPlay.missionId);
                    }

                    OnMissionCompleted(currentMissionInPlay.missionId);
                    if (!MainMenuManager.Instance.popupSequencers.popups.Contains("MissionCompletePopup"))
                    {
                        MainMenuManager.Instance.popupSequencers.popups.Add("MissionCompletePopup");
                    }

                    GiveRewardOnMissionCompleted();
                    SaveCompletedMissions();
                }
            }
        }
        /// <summary>
        /// Stored in PlayerPrefs as 1 or 0, and false by default.
        /// </summary>
        public bool IsNewMission
        {
            get { return PlayerPrefs.GetInt("isNewMission",0) == 1; } 
            set { PlayerPrefs.SetInt("isNewMission", value ? 1 : 0); }
        }
        public void SaveCompletedMissions()
        {
            // registering a new mission completion.
            IsNewMission = true;
            // A replay keeps the better star count: stored 2 and earned 3 stores 3, while stored 3
            // and earned 1 sets the mission's own count back to 3. A first completion is added
            // with its earned stars and leaves IsNewMission true.
            if (DataManager.Instance.Gamedata.CompletedMissions.Contains(currentMissionInPlay.missionId))
            {
                IsNewMission = false;
                int stars = DataManager.Instance.Gamedata.CompletedMissions[currentMissionInPlay.missionId];
                if (stars < currentMissionInPlay.rewardStar)
                {
                    DataManager.Instance.Gamedata.CompletedMissions[currentMissionInPlay.missionId] =
                        currentMissionInPlay.rewardStar; //Updating the stars got by the user as he replayed mission and scored more stars
                }
                else
                {
                    currentMissionInPlay.rewardStar = stars;
                }
            }
            else
            {
                DataManager.Instance.Gamedata.CompletedMissions.Add(currentMissionInPlay.missionId, currentMissionInPlay.rewardStar);
            }

           
            DataManager.Instance.Gamedata.SaveMissionsDataToServer(); // save to server
            DataManager.Instance.Gamedata.SaveMissionDataToLocal(); // save to local
            // This save happens after the stars are settled. The parked copy is then deleted so
            // the completed mission is not restored from it.
            SaveCurrentMission(); // make the mission inactive as it is already completed.
            DataManager.Instance.DeleteData("mission" + currentMissionInPlay.missionId, true);
        }

        /// <summary>
        /// Stars come from total rounds played compared with the configured limits. With
        /// twoStar.maxRound 10 and threeStar.maxRound 5, 12 rounds give 1 star, 7 give 2 and 5 give
        /// 3. Without configuration the star count is left as it is.
        /// </summary>
        public void GiveRewardOnMissionCompleted()
        {
            MissionTasksData data = MissionsDataHolder.Instance.GetMissionDataOf(currentMissionInPlay.missionId);
            if (data != null)
            {
                if (currentMissionInPlay.totalRoundsPlayed > data.twoStar.maxRound)
                {
                    currentMissionInPlay.rewardStar = 1;
                }
                else if (currentMissionInPlay.totalRoundsPlayed > data.threeStar.maxRound)
                {
                    currentMissionInPlay.rewardStar = 2;
                }
                else
                {
                    currentMissionInPlay.rewardStar = 3;
                }
            }
        }

        /// <summary>
        /// Returns 0 when no mission is loaded or the index is out of range; tasks use this to
        /// resume their counts.
        /// </summary>
        public float GetCurrentValueOfParameter(int index)
        {
            float currentValue = 0;
            if (currentMissionInPlay != null && currentMissionInPlay.missionTasks.Count > index)
            {
                currentValue = currentMissionInPlay.missionTasks[index].currentValue;
            }

            return currentValue;
        }

        /// <summary>
        /// False when no mission is loaded or the index is out of range.
        /// </summary>
        public bool GetCompleteStatusOfTaskAt(int index)
        {
            bool isComplete = false;
            if (currentMissionInPlay != null && currentMissionInPlay.missionTasks.Count > index)
            {
                isComplete = currentMissionInPlay.missionTasks[index].isCompleted;
            }

            return isComplete;
        }

        /// <summary>
        /// Same lookups as above, but on a given mission, such as one returned by GetMissionDataOf.
        /// </summary>
        public float GetCurrentValueOfParameter(MissionInPlay mission, int index)
        {
            float currentValue = 0;
            if (mission != null && mission.missionTasks.Count > index)
            {
                currentValue = mission.missionTasks[index].currentValue;
            }

            return currentValue;
        }

        public bool GetCompleteStatusOfTaskAt(MissionInPlay mission, int index)
        {
            bool isComplete = false;
            if (mission != null && mission.missionTasks.Count > index)
            {
                isComplete = mission.missionTasks[index].isCompleted;
            }

            return isComplete;
        }


        
        /// Used to check if target reached using the specified rule.
        public bool IsConditionSatisfied(TaskCompletionRules rule, float currentValue, float targetValue)
        {
            // A rule not listed in the switch counts as met. Equal compares floats exactly, which
            // suits the whole-number values that tasks pass. For example, Lessthan with current 3
            // and target 5 is true.
            bool isComplete = true;
            switch (rule)
            {
                case TaskCompletionRules.Greater_Or_Equal:
                    isComplete = currentValue >= targetValue;
                    break;
                case TaskCompletionRules.Less_Or_Equal:
                    isComplete = currentValue <= targetValue;
                    break;
                case TaskCompletionRules.Equal:
                    isComplete = currentValue == targetValue;
                    break;
                case TaskCompletionRules.Greaterthan:
                    isComplete = currentValue > targetValue;
                    break;
                case TaskCompletionRules.Lessthan:
                    isComplete = currentValue < targetValue;
                    break;
            }

            return isComplete;
        }


        /// <summary>
        /// Rounds played feed the star rating in GiveRewardOnMissionCompleted.
        /// </summary>
        public void RoundPlayed()
        {
            if (currentMissionInPlay != null)
            {
                currentMissionInPlay.totalRoundsPlayed++;
            }
        }

        /// <summary>
        /// Deletes the round counters kept by kill-in-rounds tasks for every configured mission.
        /// Each key is rebuilt from the task value, "killsin" and the task's round limit, in the
        /// same way KillInRoundsTask builds it.
        /// </summary>
        public void DeleteKillInroundsExtraData()
        {
            for (int i = 0; i < MissionsDataHolder.Instance.missionsDataList.Count; i++)
            {
                MissionTasksData data = MissionsDataHolder.Instance.missionsDataList[i];
                for (int j = 0; j < data.missionTasks.Count; j++)
                {
                    MissionTask missionTaskIndata = data.missionTasks[j];
                    if (missionTaskIndata.missionParam == MissionParamEnum.killInRounds)
                    {
                        DataManager.Instance.DeleteData(
                            missionTaskIndata.value + "killsin" + missionTaskIndata.totalRounds, true);
                    }
                }
            }
        }
    }
}
