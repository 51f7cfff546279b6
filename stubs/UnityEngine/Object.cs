// Stand-in for UnityEngine.Object (the Unity engine is not rebuilt here): a named object.
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }
}
