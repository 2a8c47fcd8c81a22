using System;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// One task of a mission, as defined in the MissionsDataHolder asset.
    /// </summary>
    [Serializable]
    public class MissionTask
    {
        public MissionParamEnum missionParam;

        /// <summary>
        /// The target: a count of kills, uses, victories or XP, or the upgrade level for
        /// gunUpgrade (0 is the first upgrade).
        /// </summary>
        public float value;

        public TaskCompletionRules taskRule = TaskCompletionRules.Greater_Or_Equal;

        /// <summary>
        /// The gun or item the task is about, when it is about one.
        /// </summary>
        public string requiredGun;

        /// <summary>
        /// The number of rounds a killInRounds task must be done in.
        /// </summary>
        public int totalRounds;

        /// <summary>
        /// The localization term of the task's text; its {[VALUE]}, {[GUNNAME]}, {[ROUND]} and
        /// {[STATIC]} parameters are filled from this task by GlobalLocalizationParam.
        /// </summary>
        public string description;
    }
}
