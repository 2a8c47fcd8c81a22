/*
 * Holds the runtime progress of one mission: its id, name, rounds played, earned stars, and a list
 * with each task's current value and completion flag. The manager reads and updates tasks by index
 * through it and asks it whether all tasks are done.
 */
using System.Collections.Generic;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class MissionInPlay
    {
        public bool isCompleted;
        public int totalRoundsPlayed;
        public int rewardStar;
        public int missionId = 1;
        public string missionName = "Mission1";
        public List<MissionTaskInPlay> missionTasks = new List<MissionTaskInPlay>();

        public bool IsMissionCompleted()
        {
            bool allTasksCompleted = true;
            for (int i = 0; i < missionTasks.Count; i++)
            {
                // An empty task list counts as completed, and a true result also sets isCompleted.
                allTasksCompleted = allTasksCompleted && missionTasks[i].isCompleted;
            }

            if (allTasksCompleted)
            {
                isCompleted = true;
            }

            return allTasksCompleted;
        }

        public MissionTaskInPlay GetMissionTaskOfIndex(int index)
        {
            // An out-of-range index yields a new default entry rather than a stored one.
            MissionTaskInPlay missionTask = new MissionTaskInPlay();
            if (missionTasks != null && missionTasks.Count > index)
            {
                missionTask = missionTasks[index];
            }

            return missionTask;
        }

        public void ModifyTaskValue(int index, float value, bool isTaskCompleted)
        {
            if (missionTasks.Count > index)
            {
                // The element is read, changed and stored back, which keeps the update even when
                // the element type is a value type.
                MissionTaskInPlay missionTask = missionTasks[index];
                missionTask.currentValue = value;
                missionTask.isCompleted = isTaskCompleted;
                missionTasks[index] = missionTask;
            }
        }
    }
}
