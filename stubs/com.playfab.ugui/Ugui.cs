// Stand-in for the PlayFab UGUI sample (the game imports com.playfab.ugui but uses nothing from it; this marker lets the namespace exist).
namespace com.playfab.ugui
{
    internal static class NamespaceMarker { }
}
