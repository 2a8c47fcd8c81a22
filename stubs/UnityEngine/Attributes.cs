// Stand-in for UnityEngine (the attributes scripts put on their classes and fields; they do nothing here).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    /// <summary>
    /// This stub drops the header text; Unity keeps it in the attribute's header field.
    /// </summary>
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class ExecuteInEditMode : Attribute { }
}
namespace UnityEngine.Serialization
{
}
