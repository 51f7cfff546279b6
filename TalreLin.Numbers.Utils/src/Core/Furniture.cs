using System.Collections.Generic;
using TalreLin.Numbers.Utils.Save.Configurable;
using UnityEngine;

namespace TalreLin.Numbers.Core.Furniture
{
    public class Props : ConfigurableBehaviour { }

    public class PropsConfig : IConfig
    {
        public string PrefabName { get; set; }

        /// <summary>
        /// When set, an existing object of that name is configured instead of a new one.
        /// </summary>
        public bool UniqueInstance { get; set; }
    }

    /// <summary>
    /// An item whose movable part, m_Movable, is the one placed in the level.
    /// </summary>
    public class MovableProps : ConfigurableBehaviour
    {
        public GameObject m_Movable;
    }

    public class MovablePropsConfig : IConfig
    {
        public string PrefabName { get; set; }
    }
}

namespace TalreLin.Numbers.Core.Furniture.Cardinette
{
    public class CardiScript : ConfigurableBehaviour { }

    public class CardinetteConfig : IConfig
    {
        public string PrefabName { get; set; }
    }
}

namespace TalreLin.Numbers.Core.Furniture.Accessoire
{
    public class Accessoire : ConfigurableBehaviour { }

    public class AccessoireBase : ConfigurableBehaviour { }

    public class AccessoireConfig : IConfig
    {
        public string PrefabName { get; set; }
    }

    public class AccessoireBaseConfig : IConfig
    {
        public string PrefabName { get; set; }
    }

    public class AccessoireNumsConfig : AccessoireBaseConfig { }
}

namespace TalreLin.Numbers.Core.Furniture.Receptor
{
    public class ReceptorBase : ConfigurableBehaviour
    {
        public enum ReceptorType { ROD, BALL }
    }

    public class ReceptorConfig : IConfig
    {
        public string PrefabName { get; set; }
        public ReceptorBase.ReceptorType RType { get; set; }
    }

    /// <summary>
    /// The receptors placed in the level.
    /// </summary>
    public class ReceptorContainers
    {
        private readonly List<ReceptorBase> receptors = new List<ReceptorBase>();

        public IReadOnlyList<ReceptorBase> Receptors => receptors;

        public void RegisterReceptor(ReceptorBase receptor)
        {
            receptors.Add(receptor);
        }
    }
}

namespace TalreLin.Numbers.Core.Menus.Interface.Toolbox
{
    public class ToolBox : ConfigurableBehaviour { }

    public class ToolBoxConfig : IConfig
    {
        public string PrefabName { get; set; }
        public string ToolBoxName { get; set; }
        public List<string> LTool { get; set; } = new List<string>();
        public List<bool> LBouchonState { get; set; } = new List<bool>();

        /// <summary>
        /// When set, the tools are added to those the tool box has; otherwise they replace them.
        /// </summary>
        public bool MergeTool { get; set; }
    }

    /// <summary>
    /// The tool boxes of the level, by name.
    /// </summary>
    public static class ToolBoxMgr
    {
        private static readonly Dictionary<string, ToolBox> toolBoxes = new Dictionary<string, ToolBox>();

        public static ToolBox GetToolBox(string name)
        {
            return toolBoxes.TryGetValue(name, out ToolBox toolBox) && toolBox ? toolBox : null;
        }

        public static void RegisterToolBox(string name, ToolBox toolBox)
        {
            toolBoxes[name] = toolBox;
        }
    }
}
