/*
 * Serializable configuration of one mission: its name, id and task list, plus the rewards tied to
 * one, two and three stars and to a retry.
 */
using System;
using System.Collections.Generic;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    [Serializable]
    public class MissionTasksData : IEquatable<MissionTasksData>
    {
        public string missionName;
        public int missionId;
        public List<MissionTask> missionTasks = new List<MissionTask>();
        public MissionReward oneStar = new MissionReward();
        public MissionReward twoStar = new MissionReward();
        public MissionReward threeStar = new MissionReward();
        public MissionReward retryReward = new MissionReward();

        public bool Equals(MissionTasksData other)
        {
            // A lookup key with a non-empty name matches by name and otherwise by id. This lets
            // list searches use a blank object that carries only one of the two.
            return other != null &&
                   (!string.IsNullOrEmpty(other.missionName) ? other.missionName == missionName :
                    other.missionId == missionId);
        }
    }
}
