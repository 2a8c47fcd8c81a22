// Namespaces the game's files import that hold none of the classes written so far. Each holds a
// marker type only so that the using directives resolve; a class that belongs in one replaces it.

namespace Ixnenor.MazeMilitia.PlayerData { internal static class NamespaceMarker { } }
namespace Ixnenor.MazeMilitia.UI { internal static class NamespaceMarker { } }
namespace Ixnenor.MazeMilitia.GameSound { internal static class NamespaceMarker { } }
namespace Ixnenor.MazeMilitia.AnalyticsCode { internal static class NamespaceMarker { } }
namespace Ixnenor.MazeMilitia.Extensions { internal static class NamespaceMarker { } }
namespace Ixnenor.MazeMilitia.Gameplaycode.iOS { internal static class NamespaceMarker { } }
namespace Ixnenor.MazeMilitia.Gameplaycode.XmlData { internal static class NamespaceMarker { } }
namespace Ixnenor.Interactors { internal static class NamespaceMarker { } }
namespace com.realtime { internal static class NamespaceMarker { } }
namespace com.ixnenor.mazemilitia.analytics { internal static class NamespaceMarker { } }
namespace Err { internal static class NamespaceMarker { } }
namespace Logger { internal static class NamespaceMarker { } }
namespace Managers { internal static class NamespaceMarker { } }
namespace MZExtensions { internal static class NamespaceMarker { } }
