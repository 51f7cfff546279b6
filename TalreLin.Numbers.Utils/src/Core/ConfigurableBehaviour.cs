/*
 * Gives level objects a base MonoBehaviour that stores the IConfig passed to Configure and returns
 * it from GetConfig. The config classes here carry a PrefabName, and some carry more.
 * BT_TetriBlock_Item extends Configure to copy a block's value and power of ten from its
 * NumConfig.
 */
using TalreLin.Numbers.Utils.Save.Configurable;
using UnityEngine;

namespace TalreLin.Numbers.Core
{
    /// <summary>
    /// A level's object that keeps the configuration it is given and hands it back.
    /// </summary>
    public abstract class ConfigurableBehaviour : MonoBehaviour, IConfigurable
    {
        /// <summary>
        /// Stays null until Configure runs, so GetConfig returns null before then.
        /// </summary>
        private IConfig config;

        /// <summary>
        /// Overrides should call this base method, or GetConfig will not return the config they
        /// were given.
        /// </summary>
        public virtual void Configure(IConfig _config)
        {
            config = _config;
        }

        public IConfig GetConfig()
        {
            return config;
        }
    }

    public class ProgressionDisplayerConfig : IConfig
    {
        public string PrefabName { get; set; }
    }
}

namespace TalreLin.Numbers.Core.Menus.Interface
{
    public class ProgressionDisplayer : ConfigurableBehaviour { }
}

namespace TalreLin.Numbers.Core.Menus
{
    public class ScPreSchool : ConfigurableBehaviour { }
}

namespace TalreLin.Numbers.Core.PreSchool
{
    using TalreLin.Numbers.Utils.Save.Configurable;

    public class PreSchoolConfig : IConfig
    {
        public string PrefabName { get; set; }
    }
}

namespace TalreLin.Numbers.Core.Tuto
{
    using TalreLin.Numbers.Utils.Save.Configurable;

    public class FlecheAnimConfig : IConfig
    {
        public string PrefabName { get; set; }
    }

    public class TutoSliceConfig : IConfig
    {
        public string PrefabName { get; set; }
    }
}

namespace TalreLin.Numbers.Core.Menus.Interface.Map
{
    using TalreLin.Numbers.Utils.Save.Configurable;

    public class BT_MapMain : ConfigurableBehaviour { }

    public class MainMapConfig : IConfig
    {
        public string PrefabName { get; set; }
    }
}

namespace TalreLin.Numbers.Core.TetriBlock.BT_Generic
{
    using TalreLin.Numbers.Utils.Save;
    using TalreLin.Numbers.Utils.Save.Configurable;

    /// <summary>
    /// A number block: its value and its power of ten come from its NumConfig.
    /// </summary>
    public class BT_TetriBlock_Item : ConfigurableBehaviour
    {
        /// <summary>
        /// The exponent of ten: 2 gives a factor of 10^2 = 100.
        /// </summary>
        public int m_TenPow;
        public int m_Value;

        public override void Configure(IConfig _config)
        {
            // Stored first, so GetConfig returns the same NumConfig the fields were read from.
            base.Configure(_config);
            // A config of any other type throws InvalidCastException. A null config passes the
            // cast, then throws on the next line.
            NumConfig numConfig = (NumConfig) _config;
            m_TenPow = numConfig.TenPower;
            m_Value = numConfig.Value;
        }
    }
}
