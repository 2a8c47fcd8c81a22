using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The crosshair widget of the local player's HUD. PlayerUiManager keeps the reference; the
    /// crosshair is shown and hidden by LaserBeam.
    /// </summary>
    public class CrosshairController : MonoBehaviour
    {
    }
}
