// Stand-in for Simple Android Notifications (its sample app's namespace: the game imports it but uses nothing; this marker lets it exist).
namespace Assets.SimpleAndroidNotificationsSampleApp
{
    internal static class NamespaceMarker { }
}
