/*
 * Instantiates a prefab from "Prefab/" with Zenject injection, configures it through
 * GetConfigurable, and returns the GameObject itself instead of the IConfigurable.
 */
using Zenject;
using UnityEngine;
using TalreLin.Numbers.Utils.Save.Configurable;
using TalreLin.Numbers.Utils.Save.Factory;
using TalreLin.Numbers.Utils.Save;

namespace TalreLin.Numbers.Utils.Save.Factory
{
    public class FactoryPrefabGo : IFactory<GameObject>
    {
        /// <summary>
        /// An empty string means no fixed prefab, so FindOrInstantiate uses the config's
        /// PrefabName. Built with "Arrow", every call loads "Prefab/Arrow" whatever the config
        /// says.
        /// </summary>
        readonly string prefabName = "";
        readonly IInstantiator instantiator;
        public FactoryPrefabGo(IInstantiator instantiator)
        {
            this.instantiator = instantiator;
        }
        public FactoryPrefabGo(string prefabName, IInstantiator instantiator) : this(instantiator)
        {
            this.prefabName = prefabName;
        }


        public GameObject FindOrInstantiate(IConfig _config)
        {

            string prefabName = this.prefabName == "" ? _config.PrefabName : this.prefabName;

            GameObject prefabToInstantiate = (GameObject)Resources.Load("Prefab/" + prefabName);

            GameObject go = instantiator.InstantiatePrefab(prefabToInstantiate);

            go.GetConfigurable().Configure(_config);
            

            return go;
        }

    }
}
