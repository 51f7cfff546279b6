/*
 * Returns the toolbox registered in ToolBoxMgr under the config's ToolBoxName. It creates one from
 * "Prefab/" plus PrefabName only when none is registered, then configures whichever instance it
 * ends up with.
 */
using Zenject;
using UnityEngine;
using TalreLin.Numbers.Utils.Save.Configurable;
using TalreLin.Numbers.Utils.Save.Factory;
using TalreLin.Numbers.Core.Menus.Interface.Toolbox;
using TalreLin.Numbers.Core.Menus;

namespace TalreLin.Numbers.Utils.Save.Factory
{
    public class FactoryToolBox : IFactory<IConfigurable>
    {
        readonly IInstantiator instantiator;

        public FactoryToolBox(IInstantiator instantiator)
        {
            this.instantiator = instantiator;
        }

        public IConfigurable FindOrInstantiate(IConfig _config)
        {
            ToolBoxConfig toolBoxConfig = _config as ToolBoxConfig;


            string prefabName = toolBoxConfig.PrefabName;
            ToolBox toolBox;
            if ((toolBox = ToolBoxMgr.GetToolBox(toolBoxConfig.ToolBoxName)) == null)
            {
                GameObject prefabToInstantiate = (GameObject)Resources.Load("Prefab/" + prefabName);
                toolBox = instantiator.InstantiatePrefab(prefabToInstantiate).GetComponent<ToolBox>();
                // Registering under the name makes later calls, and FactoryToolBoxState, find this
                // instance instead of creating a second one.
                ToolBoxMgr.RegisterToolBox(toolBoxConfig.ToolBoxName, toolBox);
            }

            toolBox.Configure(_config);

            return toolBox;

        }
    }
}
