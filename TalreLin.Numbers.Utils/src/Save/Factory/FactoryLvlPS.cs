using TalreLin.Numbers.Core.Menus;
using TalreLin.Numbers.Utils.Save.Configurable;
using UnityEngine;
namespace TalreLin.Numbers.Utils.Save.Factory
{
    /// <summary>
    /// Factory retrieving a <see cref="FindOrInstantiate(IConfig)"/> / instantiate a <see cref="ScPreSchool"/> Game object
    /// </summary>
    public class FactoryLvlPS : IFactory<IConfigurable>
    {
        public IConfigurable FindOrInstantiate(IConfig _conf)
        {
            // Only finds and never creates; with no ScPreSchool in the scene this returns null and
            // nothing is configured.
            ScPreSchool psMenu = GameObject.FindObjectOfType<ScPreSchool>();
            if (psMenu != null)
            {
                psMenu.Configure(_conf);
            }
            return psMenu;
        }
    }
}
