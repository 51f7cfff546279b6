/*
 * Scene installer that places injected UI elements into anchored container transforms. It binds
 * itself to its interfaces so other code can add elements through ISceneCustomizationContainer. At
 * Start it instantiates every ISceneCustomElement bound in the container. Each element is created
 * once under every container whose anchor equals the element's anchor, then moved first, last or
 * to a given index among its siblings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace TalreLin.AccountServices.SceneCustomizer
{
    public class SceneCustomizationContainer : MonoInstaller, ISceneCustomizationContainer
    {
        [Inject] private IInstantiator instantiator;

        /// <summary>
        /// Filled with all ISceneCustomElement bindings, such as those made by
        /// ScriptableSceneCustomElementBundle.
        /// </summary>
        [Inject] private List<ISceneCustomElement> sceneCustomElements;
        

        [SerializeField]
        public List<SceneCustomContainer> containers;

        [Serializable]
        public class SceneCustomContainer
        {
            public Transform transform;
            public TextAnchor anchor;
        }

        public override void InstallBindings()
        {
            // Binds this existing component rather than creating a new one, so interface consumers
            // reach this scene's containers.
            Container
                .BindInterfacesTo<SceneCustomizationContainer>()
                .FromInstance(this);
        }

        public override void Start()
        {
            foreach (var sceneCustomElement in sceneCustomElements)
            {
                AddCustomElement(sceneCustomElement);
            }
        }


        [Serializable]
        public class SceneCustomElement : ISceneCustomElement
        {
            /// <summary>
            /// A non-empty resource path takes precedence over the direct prefab reference, and the
            /// path is loaded again on each read of Prefab.
            /// </summary>
            public GameObject Prefab => string.IsNullOrEmpty(prefabResource)
                ? prefab
                : Resources.Load<GameObject>(prefabResource);

            public TextAnchor Anchor => anchor;

            public int SiblingIndex => siblingIndex;

            public SiblingIndexMode SiblingMode => siblingIndexMode;

            [SerializeField]
            private TextAnchor anchor;

            [SerializeField]
            private string prefabResource;

            [SerializeField]
            private GameObject prefab;

            /// <summary>
            /// Used only in Index mode, where it is clamped, so the default int.MaxValue places the
            /// element last.
            /// </summary>
            [SerializeField]
            private int siblingIndex = int.MaxValue;
            [SerializeField]
            private SiblingIndexMode siblingIndexMode = SiblingIndexMode.Last;
        }

        private IEnumerable<SceneCustomContainer> GetContainers(TextAnchor anchor) 
            => containers.Where(container => container.anchor == anchor);

        public List<SceneCustomContainer> Containers { get => containers; set => containers = value; }

        public void AddCustomElement(ISceneCustomElement element)
        {
            // An element whose anchor matches no container is not created. With several matching
            // containers it is created once per container.
            foreach (var container in GetContainers(element.Anchor))
            {
                // The Zenject instantiator injects the new object's components, and the object is
                // parented to the container before its sibling order is set.
                GameObject newElement = instantiator.InstantiatePrefab(element.Prefab, container.transform);

                switch (element.SiblingMode)
                {
                    case SiblingIndexMode.First: newElement.transform.SetAsFirstSibling();                              break;
                    case SiblingIndexMode.Last: newElement.transform.SetAsLastSibling();                                break;
                    // childCount already includes the new element. With 3 existing children and
                    // index 10, childCount is 4 and the clamp yields 4, while a negative index
                    // becomes 0.
                    case SiblingIndexMode.Index: newElement.transform.SetSiblingIndex(Mathf.Clamp(element.SiblingIndex, 0, container.transform.childCount)); break;
                    // Reached only for a mode outside the three handled ones, after the object has
                    // already been instantiated.
                    default: throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
