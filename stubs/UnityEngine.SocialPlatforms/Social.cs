// Stand-in for UnityEngine.SocialPlatforms (Unity's social API): the game imports the namespace and calls nothing in it.
namespace UnityEngine.SocialPlatforms
{
    internal static class NamespaceMarker { }
}
