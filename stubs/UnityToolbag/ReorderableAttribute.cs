// Stand-in for UnityToolbag (the [Reorderable] inspector attribute; it does nothing at run time).
using UnityEngine;

namespace UnityToolbag
{
    public sealed class ReorderableAttribute : PropertyAttribute { }
}
