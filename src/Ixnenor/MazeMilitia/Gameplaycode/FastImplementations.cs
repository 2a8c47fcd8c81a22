using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Plain arithmetic versions of the Mathf and Vector3 helpers that run every frame. They give
    /// the same results as Unity's, computed field by field.
    /// </summary>
    public static class FastImplementations
    {
        /// <summary>
        /// From a toward b by t, with t clamped to 0..1 as Mathf.Lerp does.
        /// </summary>
        public static float Lerp(float a, float b, float t)
        {
            if (t < 0f)
            {
                t = 0f;
            }
            else if (t > 1f)
            {
                t = 1f;
            }
            return a + (b - a) * t;
        }

        public static float Abs(float value)
        {
            return value < 0f ? -value : value;
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            float x = a.x - b.x;
            float y = a.y - b.y;
            float z = a.z - b.z;
            return (float)System.Math.Sqrt(x * x + y * y + z * z);
        }

        /// <summary>
        /// From a toward b by t, with t clamped to 0..1 as Vector3.Lerp does.
        /// </summary>
        public static Vector3 V3Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Lerp(0f, 1f, t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        /// <summary>
        /// True when every axis of a and b differs by no more than tolerance.
        /// </summary>
        public static bool Equal(Vector3 a, Vector3 b, float tolerance)
        {
            return Abs(a.x - b.x) <= tolerance && Abs(a.y - b.y) <= tolerance && Abs(a.z - b.z) <= tolerance;
        }

        /// <summary>
        /// Moves current toward target by at most maxDistanceDelta, landing exactly on target
        /// once it is within reach, as Vector3.MoveTowards does.
        /// </summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float x = target.x - current.x;
            float y = target.y - current.y;
            float z = target.z - current.z;
            float sqrDistance = x * x + y * y + z * z;
            if (sqrDistance == 0f || (maxDistanceDelta >= 0f && sqrDistance <= maxDistanceDelta * maxDistanceDelta))
            {
                return target;
            }
            float scale = maxDistanceDelta / (float)System.Math.Sqrt(sqrDistance);
            return new Vector3(current.x + x * scale, current.y + y * scale, current.z + z * scale);
        }
    }
}
