/*
 * Provides the Cardinette object. It reuses a GameObject named "Cardinette" when one is found;
 * otherwise it instantiates the "Prefab/Cardinette" resource with Zenject injection. Either way it
 * then configures that object's CardiScript with the given config.
 */
using UnityEngine;
using TalreLin.Numbers.Core.Furniture.Cardinette;
using TalreLin.Numbers.Core.Furniture;
using TalreLin.Numbers.Utils.Save.Configurable;
using TalreLin.Numbers.Utils.Save.Factory;
using Zenject;
namespace TalreLin.Numbers.Utils.Save.Factory
{
    /// <summary>
    /// Factory retrieving a <see cref="FindOrInstantiate(IConfig)"/> / instantiate a <see cref="CardiScript"/> instance
    /// </summary>
    public class FactoryCardinette : IFactory<IConfigurable>
    {
        readonly IInstantiator instantiator;

        public FactoryCardinette(IInstantiator instantiator)
        {
            this.instantiator = instantiator;
        }
        public IConfigurable FindOrInstantiate(IConfig _config)
        {
            GameObject cardinette = GameObject.Find("Cardinette");
            if (cardinette == null)
            {
                GameObject prefabToInstantiate = (GameObject)Resources.Load("Prefab/Cardinette");
                cardinette = instantiator.InstantiatePrefab(prefabToInstantiate);
                // The fixed name lets the GameObject.Find at the top locate this instance on later
                // calls, so repeated loads reconfigure it instead of creating another.
                cardinette.name = "Cardinette";
            }

            CardiScript cardiScript = cardinette.GetComponent<CardiScript>();
            cardiScript.Configure(_config);

            return cardiScript;
        }
    }
}
