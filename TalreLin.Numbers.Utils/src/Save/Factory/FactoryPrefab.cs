/*
 * Loads "Prefab/" plus PrefabName, instantiates it with plain Object.Instantiate so no Zenject
 * injection happens, and configures the instance's IConfigurable.
 */
using TalreLin.Numbers.Utils.Save.Configurable;
using UnityEngine;

namespace TalreLin.Numbers.Utils.Save.Factory
{
    public class FactoryPrefab : IFactory<IConfigurable>
    {
        public IConfigurable FindOrInstantiate(IConfig _config)
        {
            IConfigurable configurable = Object.Instantiate((GameObject)Resources.Load("Prefab/" + _config.PrefabName)).GetConfigurable();
            configurable.Configure(_config);

            return configurable;
        }

    }
}
