/*
 * Only reconfigures an existing scene object. It looks up the GameObject named "Progression" and
 * returns null without creating anything when it is absent; otherwise it configures and returns
 * its ProgressionDisplayer component.
 */
using UnityEngine;
using TalreLin.Numbers.Core.Menus.Interface;
using TalreLin.Numbers.Utils.Save.Factory;
using TalreLin.Numbers.Utils.Save.Configurable;
using TalreLin.Numbers.Core;


namespace TalreLin.Numbers.Utils.Save.Factory
{
    public class FactoryProgressionDisplayer : IFactory<IConfigurable>
    {
        public IConfigurable FindOrInstantiate(IConfig _config)
        {
            GameObject progressionObject = GameObject.Find("Progression");
            if (progressionObject == null)
                return null;
            ProgressionDisplayer progressionDisplayer = progressionObject.GetComponent<ProgressionDisplayer>();
            progressionDisplayer.Configure(_config);

            return progressionDisplayer;
        }
    }
}
