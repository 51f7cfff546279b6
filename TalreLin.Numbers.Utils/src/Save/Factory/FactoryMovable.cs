/*
 * Instantiates a movable item from "Prefab/Item/" plus the config's PrefabName, with Zenject
 * injection, and configures its MovableProps component.
 */
using Zenject;
using UnityEngine;

using TalreLin.Numbers.Core.Furniture;
using TalreLin.Numbers.Utils.Save.Configurable;


namespace TalreLin.Numbers.Utils.Save.Factory
{
    public class FactoryMovable : IFactory<IConfigurable>
    {
        readonly IInstantiator instantiator;

        public FactoryMovable(IInstantiator instantiator)
        {
            this.instantiator = instantiator;
        }

        public IConfigurable FindOrInstantiate(IConfig _config)
        {
            string prefabName = _config.PrefabName;

            GameObject prefabToInstantiate = (GameObject)Resources.Load("Prefab/Item/" + prefabName);

            // The instance is not renamed, so it keeps the name given at instantiation;
            // Level_File.GetWorld strips "(Clone)" from MovableProps names.
            GameObject go = instantiator.InstantiatePrefab(prefabToInstantiate);

            MovableProps movProps = go.GetComponent<MovableProps>();
            movProps.Configure(_config);
            return movProps;
        }

    }
}
