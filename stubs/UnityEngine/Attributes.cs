// Stand-in for UnityEngine's serialization and inspector attributes: markers only, read by JsonUtility.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
}

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeReference : Attribute { }
}
