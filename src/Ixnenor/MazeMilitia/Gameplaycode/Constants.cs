using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Values the game reads every frame, kept in one place so the vectors and hashes are made
    /// once instead of on each use.
    /// </summary>
    public static class Constants
    {
        public static readonly Vector3 vector3Zero = new Vector3(0f, 0f, 0f);
        public static readonly Vector3 vector3One = new Vector3(1f, 1f, 1f);
        public static readonly Vector3 vector3Up = new Vector3(0f, 1f, 0f);
        public static readonly Vector3 vector3Down = new Vector3(0f, -1f, 0f);
        public static readonly Vector3 vector3Forward = new Vector3(0f, 0f, 1f);

        public static readonly Vector2 vector2Zero = new Vector2(0f, 0f);
        public static readonly Vector2 vector2Up = new Vector2(0f, 1f);

        public static readonly Quaternion quaternionIdentity = Quaternion.identity;

        /// <summary>
        /// Look input is tuned per frame at 60 frames a second; multiplied by Time.deltaTime this
        /// turns it into the same turn per second at any frame rate.
        /// </summary>
        public const float InputScaleFactor = 60f;

        /// <summary>
        /// The multiplier of a doubled (2x) reward.
        /// </summary>
        public const float twoTimes = 2f;

        public const float cFloatMinusTheree = -3f;
        public const float cFloatOneHundred = 100f;
        public const float cFloatMinusOneHundred = -100f;
        public const float cFloatMinusTwentyFive = -25f;
        public const float cFloatSeventyFive = 75f;
        public const float cFloatOne = 1f;

        /// <summary>
        /// Ids of the third-person animator's float parameters that set the speed of the fire and
        /// reload states.
        /// </summary>
        public static readonly int FireAnimationSpeedId = Animator.StringToHash("fireAnimationSpeed");
        public static readonly int ReloadAnimationSpeedId = Animator.StringToHash("reloadAnimationSpeed");

        /// <summary>
        /// Scene names, as loaded by SceneManager.
        /// </summary>
        public enum SceneStates
        {
            Mainmenu
        }
    }
}
