// Stand-in for TextMesh Pro (the game imports TMPro but uses nothing from it; this marker lets the namespace exist).
namespace TMPro
{
    internal static class NamespaceMarker { }
}
