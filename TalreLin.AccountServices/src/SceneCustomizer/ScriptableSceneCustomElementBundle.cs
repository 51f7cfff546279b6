/*
 * Asset installer that holds a serialized list of scene custom elements and binds each one into
 * the Zenject container.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace TalreLin.AccountServices.SceneCustomizer
{
    [CreateAssetMenu(
        menuName = "TalreLin/Account Services/Scene Customizer/Create ScriptableSceneCustomElementBundle",
        fileName = "ScriptableSceneCustomElementBundle")]
    public class ScriptableSceneCustomElementBundle : ScriptableObjectInstaller
    {
        [SerializeField]
        private List<SceneCustomizationContainer.SceneCustomElement> elements;

        public override void InstallBindings()
        {
            // Each element gets its own binding to the same contract, so a consumer injecting
            // List<ISceneCustomElement> receives all of them.
            foreach (var element in elements)
            {
                Container
                    .Bind<ISceneCustomElement>()
                    .FromInstance(element);
            }
        }
    }
}
