using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class LaserBeam
    {
        // Working values of GetCorrectRay's spread: the ray direction being offset, and the
        // player's up or right axis it is offset along.
        Vector3 _tempRayDirection;
        Vector3 _temp;
    }
}
