/*
 * Builds a receptor from a ReceptorConfig. The RType picks the prefab, which is instantiated with
 * Zenject injection and configured. The receptor is then registered in the ReceptorContainers
 * passed to the constructor.
 */
using TalreLin.Numbers.Core.Furniture.Receptor;
using TalreLin.Numbers.Utils.Save.Configurable;
using TalreLin.Numbers.Utils.Save.Factory;
using Zenject;
using UnityEngine;

namespace TalreLin.Numbers.Utils.Save.Factory
{
    /// <summary>
    /// Factory retrieving a <see cref="FindOrInstantiate(IConfig)"/> / instantiate a <see cref="ReceptorBase"/> Instance
    /// </summary>
    public class FactoryReceptors : IFactory<IConfigurable>
    {
        readonly ReceptorContainers containers;
        readonly IInstantiator instantiator;

        public FactoryReceptors(ReceptorContainers containers, IInstantiator instantiator)
        {
            this.instantiator = instantiator;
            this.containers = containers;
        }

        public IConfigurable FindOrInstantiate(IConfig _config)
        {
            ReceptorConfig receptorConfig = _config as ReceptorConfig;
            GameObject prefabToInstantiate = null;

            // Only ROD and BALL map to a prefab; for example, BALL loads "Receptor/ReceptorBall".
            // Any other type leaves prefabToInstantiate null.
            switch (receptorConfig.RType)
            {
                case ReceptorBase.ReceptorType.ROD:
                    prefabToInstantiate = Resources.Load<GameObject>("Receptor/ReceptorRod");
                    break;
                case ReceptorBase.ReceptorType.BALL:
                    prefabToInstantiate = Resources.Load<GameObject>("Receptor/ReceptorBall");
                    break;
            }

            ReceptorBase receptor = instantiator.InstantiatePrefab(prefabToInstantiate).GetComponent<ReceptorBase>();

            receptor.Configure(receptorConfig);

            // Registration comes after Configure, so the container receives a receptor already set
            // up from the config. Each call adds one more receptor.
            containers.RegisterReceptor(receptor);

            return receptor;
        }
    }
}
