// Stand-in for UnityEngine's serialization and inspector attributes: markers only; JsonUtility and
// Instantiate read SerializeField and SerializeReference.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeReference : Attribute { }
    public class HideInInspector : Attribute { }
    /// <summary>
    /// Unity's Header and Tooltip attributes keep their text in fields; these stubs drop it.
    /// </summary>
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
