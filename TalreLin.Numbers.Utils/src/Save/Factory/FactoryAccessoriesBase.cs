/*
 * Builds an AccessoireBase from an AccessoireBaseConfig. It loads the prefab at
 * resourceFolder/PrefabName from Resources, instantiates it with Zenject injection, names it after
 * the prefab and configures its AccessoireBase component.
 */
using TalreLin.Numbers.Core.Furniture.Accessoire;
using TalreLin.Numbers.Utils.Save.Configurable;
using TalreLin.Numbers.Utils.Save.Factory;
using UnityEngine;
using Zenject;
namespace TalreLin.Numbers.Utils.Save.Factory
{
    public class FactoryAccessoriesBase : IFactory<IConfigurable>
    {
        readonly string resourceFolder = "Accessoires";
        readonly IInstantiator instantiator;

        public FactoryAccessoriesBase(IInstantiator instantiator)
        {
            this.instantiator = instantiator;
        }

        /// <summary>
        /// FactoryRDesign uses this overload with "AccessoiresNooms", so AccessoireNumsConfig
        /// elements load from that folder instead of the default "Accessoires".
        /// </summary>
        public FactoryAccessoriesBase(string _subDir, IInstantiator instantiator) : this(instantiator)
        {
            resourceFolder = _subDir;
        }

        public IConfigurable FindOrInstantiate(IConfig _config)
        {
            AccessoireBaseConfig lConf = _config as AccessoireBaseConfig;
            GameObject prefabToInstantiate = Resources.Load<GameObject>(resourceFolder + "/" + lConf.PrefabName);
            GameObject go = instantiator.InstantiatePrefab(prefabToInstantiate);

            // Setting the name replaces the default name given at instantiation.
            go.name = lConf.PrefabName;
            AccessoireBase configurable = go.GetComponent<AccessoireBase>();
            configurable.Configure(lConf);

            return configurable;
        }

    }
}
