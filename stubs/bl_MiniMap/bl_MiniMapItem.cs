// Stand-in for bl MiniMap (bl_MiniMapItem: the icon an object shows on the minimap; OnPlayerDied/OnPlayerRespawn are the game's additions).
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour
{
    /// Whether the icon shows on the minimap.
    public bool IsVisible { get; private set; } = true;

    public void HideItem() { IsVisible = false; }
    public void ShowItem() { IsVisible = true; }

    // A dead player's icon leaves the map until the player respawns.
    public void OnPlayerDied() { HideItem(); }
    public void OnPlayerRespawn() { ShowItem(); }
}
