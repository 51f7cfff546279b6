/*
 * Creates an accessory from an AccessoireConfig. The prefab is loaded from a Resources subfolder
 * using the config's PrefabName, instantiated through the Zenject instantiator so its components
 * get injected, renamed, then configured with the same config.
 */
using TalreLin.Numbers.Utils.Save.Configurable;
using TalreLin.Numbers.Utils.Save.Factory;
using Zenject;
using UnityEngine;
using TalreLin.Numbers.Core.Furniture.Accessoire;

namespace TalreLin.Numbers.Utils.Save.Factory
{
    public class FactoryAccessories : IFactory<IConfigurable>
    {
        /// <summary>
        /// This is the default subfolder, and the second constructor replaces it. With PrefabName
        /// "Lamp" the load path becomes "AccessoiresNooms/Lamp".
        /// </summary>
        readonly string resourceFolder = "AccessoiresNooms";
        readonly IInstantiator instantiator;

        public FactoryAccessories(IInstantiator instantiator)
        {
            this.instantiator = instantiator;
        }

        public FactoryAccessories(string _subDir, IInstantiator instantiator) : this(instantiator)
        {
            resourceFolder = _subDir;
        }

        public IConfigurable FindOrInstantiate(IConfig _config)
        {
            AccessoireConfig lConf = _config as AccessoireConfig;
            GameObject prefabToInstantiate = Resources.Load<GameObject>(resourceFolder + "/" + lConf.PrefabName);
            GameObject go = instantiator.InstantiatePrefab(prefabToInstantiate) ;
            go.name = lConf.PrefabName;
            IConfigurable configurable = go.GetConfigurable();

            configurable.Configure(lConf);

            return configurable;
        }

    }
}
