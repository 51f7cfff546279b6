using UnityEngine;

namespace TalreLin.AccountServices.SceneCustomizer
{
    public enum SiblingIndexMode { First, Last, Index }

    /// <summary>
    /// A prefab to place under the scene's containers of its anchor.
    /// </summary>
    public interface ISceneCustomElement
    {
        GameObject Prefab { get; }
        TextAnchor Anchor { get; }
        int SiblingIndex { get; }
        SiblingIndexMode SiblingMode { get; }
    }

    public interface ISceneCustomizationContainer
    {
        void AddCustomElement(ISceneCustomElement element);
    }
}
