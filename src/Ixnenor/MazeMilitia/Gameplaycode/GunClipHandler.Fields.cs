using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class GunClipHandler
    {
        // The clip container's pose under parent, remembered before it is detached, and given
        // back each time the weapon is shown.
        Vector3 clipLocalPosition;
        Quaternion clipLocalRotation;
    }
}
