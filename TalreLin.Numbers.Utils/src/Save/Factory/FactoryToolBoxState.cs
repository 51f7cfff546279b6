/*
 * Updates an already registered toolbox without creating one. It reads the toolbox's current
 * config, merges in the new tool list and bouchon state, and reconfigures the toolbox. When no
 * toolbox is registered under that name it returns null.
 */
using Zenject;
using UnityEngine;
using TalreLin.Numbers.Core.Menus;
using TalreLin.Numbers.Core.Menus.Interface;
using TalreLin.Numbers.Utils.Save.Configurable;
using TalreLin.Numbers.Utils.Save.Factory;
using TalreLin.Numbers.Core.Menus.Interface.Toolbox;

namespace TalreLin.Numbers.Utils.Save.Factory {
    public class FactoryToolBoxState : IFactory<IConfigurable> {
        public IConfigurable FindOrInstantiate(IConfig _config)
        {
            ToolBoxConfig tbConfig = _config as ToolBoxConfig;
            ToolBox toolBox = ToolBoxMgr.GetToolBox(tbConfig.ToolBoxName);
            if (toolBox != null)
            {
                ToolBoxConfig otbConfig = toolBox.GetConfig() as ToolBoxConfig;
                otbConfig = SetTools(otbConfig, tbConfig);
                otbConfig.LBouchonState = tbConfig.LBouchonState;
                toolBox.Configure(otbConfig);
            }
            return toolBox;
        }

        ToolBoxConfig SetTools(ToolBoxConfig _source, ToolBoxConfig _new)
        {
            // Without MergeTool the old tools are dropped first. With source [A,B] and new [B,C],
            // MergeTool true yields [A,B,C] and false yields [B,C]; a tool already present is not
            // added twice.
            if (!_new.MergeTool)
            {
                _source.LTool.Clear();
            }

            for (int i = 0; i < _new.LTool.Count; i++)
            {
                if (!_source.LTool.Contains(_new.LTool[i]))
                    _source.LTool.Add(_new.LTool[i]);
            }

            return _source;
        }
    }
}
