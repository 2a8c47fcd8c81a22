using System;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Saved progress of one task of the mission being played.
    /// </summary>
    [Serializable]
    public class MissionTaskInPlay
    {
        public MissionParamEnum param;
        public float currentValue;
        public bool isCompleted;
    }
}
