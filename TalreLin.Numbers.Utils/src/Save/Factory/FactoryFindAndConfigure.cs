using TalreLin.Numbers.Utils.Save.Configurable;
using UnityEngine;

namespace TalreLin.Numbers.Utils.Save.Factory
{
    /// <summary>
    /// Factory finding an existing <typeparamref name="U"/> in the scene and configuring it when it is an <see cref="IConfigurable"/>
    /// </summary>
    public class FactoryFindAndConfigure<U> : IFactory<IConfigurable> where U : MonoBehaviour
    {
        public IConfigurable FindOrInstantiate(IConfig _config)
        {
            // Never instantiates: returns null when no U is in the scene or when the found
            // component does not implement IConfigurable.
            MonoBehaviour found = Object.FindObjectOfType<U>();
            IConfigurable configurable = null;

            if (found != null && found is IConfigurable)
            {
                configurable = found as IConfigurable;
                configurable.Configure(_config);
            }

            return configurable;
        }
    }
}
