// Stand-in for bl MiniMap (bl_MiniMap: the minimap; minimapSwitched and EnableMinimap are the game's additions).
using System;
using UnityEngine;

public class bl_MiniMap : MonoBehaviour
{
    /// The picture of the level the map draws; none until the game sets one (a property, so no scene fills it).
    public Texture MapTexture { get; set; }
    /// Raised when the map changes between small and full screen; true when the full-screen (world) map closes.
    public Action<bool> minimapSwitched;
    public bool IsShown { get; private set; } = true;

    public void EnableMinimap(bool enable) { IsShown = enable; }
}
