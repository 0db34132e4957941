// Stand-in for Unity's inspector attributes (UnityEngine.SerializeField, Header, Space, HideInInspector).
// SerializeField marks a private field as serialized (copied by Instantiate, filled after a scene build);
// the others only annotate.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute() { }
        public SpaceAttribute(float height) { }
    }
}

namespace UnityEngine.Serialization
{
    // Present because src/ names the namespace; nothing in it is used.
    internal static class SerializationNamespace { }
}
