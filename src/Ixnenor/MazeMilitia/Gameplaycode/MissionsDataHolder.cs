/*
 * Scriptable asset listing the configuration of every mission, reached through a lazily created
 * shared instance. Lookups by id or by name build a probe MissionTasksData and rely on its Equals
 * through List.IndexOf. GetMissionTask picks one task of a mission by position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class MissionsDataHolder : ScriptableObject
    {
        private static MissionsDataHolder instance;

        public List<MissionTasksData> missionsDataList = new List<MissionTasksData>();

        /// <summary>
        /// The asset named "MissionsDataHolder" is loaded from Resources on first use. If it is not
        /// found, an empty instance is created, so callers still get an object, though it holds no
        /// missions.
        /// </summary>
        public static MissionsDataHolder Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load("MissionsDataHolder") as MissionsDataHolder;
                    if (instance == null)
                    {
                        instance = CreateInstance<MissionsDataHolder>();
                    }
                }

                return instance;
            }
        }

        public MissionTask GetMissionTask(int missionId, int index)
        {
            // A missing mission or an out-of-range index gives a new default task instead of null.
            MissionTask missionTask = new MissionTask();
            MissionTasksData data = GetMissionDataOf(missionId);
            if (data != null && data.missionTasks.Count > index)
            {
                missionTask = data.missionTasks[index];
            }

            return missionTask;
        }

        public MissionTasksData GetMissionDataOf(string missionName)
        {
            // The probe carries only a name, so the search compares names.
            MissionTasksData searchData = new MissionTasksData { missionName = missionName };
            int foundIndex = missionsDataList.IndexOf(searchData);
            if (foundIndex != -1)
            {
                return missionsDataList[foundIndex];
            }

            return null;
        }

        public MissionTasksData GetMissionDataOf(int missionId)
        {
            // The probe has no name, so matching falls back to comparing ids.
            MissionTasksData searchData = new MissionTasksData { missionId = missionId };
            int foundIndex = missionsDataList.IndexOf(searchData);
            if (foundIndex != -1)
            {
                return missionsDataList[foundIndex];
            }

            return null;
        }
    }
}
