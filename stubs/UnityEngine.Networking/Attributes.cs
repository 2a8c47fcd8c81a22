// Stand-in for UnityEngine.Networking (UNET: the attributes the weaver reads; here they only mark the code).
using System;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NetworkSettingsAttribute : Attribute { public int channel = 0; public float sendInterval = 0.1f; }
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { public string hook; }
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { public int channel = 0; }
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { public int channel = 0; }
    [AttributeUsage(AttributeTargets.Method)]
    public class TargetRpcAttribute : Attribute { public int channel = 0; }
    [AttributeUsage(AttributeTargets.Event)]
    public class SyncEventAttribute : Attribute { public int channel = 0; }
    [AttributeUsage(AttributeTargets.Method)]
    public class ServerAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)]
    public class ServerCallbackAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientCallbackAttribute : Attribute { }
}
