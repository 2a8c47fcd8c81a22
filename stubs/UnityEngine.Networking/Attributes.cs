// Stand-in for UnityEngine.Networking (UNET: the attributes the weaver reads; here they only mark the code).
using System;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NetworkSettingsAttribute : Attribute { public int channel = 0; }
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { public string hook; }
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Event)]
    public class SyncEventAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientAttribute : Attribute { }
}
