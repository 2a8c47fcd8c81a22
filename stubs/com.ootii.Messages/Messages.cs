// Stand-in for ootii Message Dispatcher (the game imports com.ootii.Messages but uses nothing from it; this marker lets the namespace exist).
namespace com.ootii.Messages
{
    internal static class NamespaceMarker { }
}
