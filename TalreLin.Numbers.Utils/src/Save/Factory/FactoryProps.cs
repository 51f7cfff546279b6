/*
 * Creates or reuses a Props object from a PropsConfig, keyed by its PrefabName, which also serves
 * as the scene object name used for lookup and given to new instances.
 */
using Zenject;
using UnityEngine;
using TalreLin.Numbers.Core.Furniture;
using TalreLin.Numbers.Utils.Save.Factory;
using TalreLin.Numbers.Utils.Save.Configurable;

namespace TalreLin.Numbers.Utils.Save.Factory
{

    /// <summary>
    /// Factory retrieving a <see cref="FindOrInstantiate(IConfig)"/> / instantiate a <see cref="Props"/> Instance
    /// </summary>
    public class FactoryProps : IFactory<IConfigurable>
    {
        readonly IInstantiator instantiator;

        public FactoryProps(IInstantiator instantiator)
        {
            this.instantiator = instantiator;
        }


        public IConfigurable FindOrInstantiate(IConfig _config)
        {
            PropsConfig pConfig = _config as PropsConfig;
            string prefabName = pConfig.PrefabName;
            GameObject prop = GameObject.Find(prefabName);

            // A found object counts as an existing instance only if it carries a Props component.
            bool instanceRootExister = prop != null && prop.GetComponent<Props>() != null;

            
            // A new instance is made unless the config asks for a unique instance and one already
            // exists. UniqueInstance false always instantiates; true with an existing Props object
            // reuses it.
            if (!pConfig.UniqueInstance || !instanceRootExister)
            {
                GameObject prefabToInstantiate = (GameObject)Resources.Load("Prefab/" + prefabName);
                prop = instantiator.InstantiatePrefab(prefabToInstantiate);
                prop.name = prefabName;
            }

            Props props = prop.GetComponent<Props>();
            props.Configure(_config);

            return props;
        }

    }
}
