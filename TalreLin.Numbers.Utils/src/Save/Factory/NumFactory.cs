using TalreLin.Numbers.Utils.Save.Configurable;
using UnityEngine;

namespace TalreLin.Numbers.Utils.Save.Factory
{
    /// <summary>
    /// Makes the number block of a <see cref="NumConfig"/> from the prefab of its value and power of
    /// ten, the one that <see cref="Level_File.SetWorld"/> loads.
    /// </summary>
    public class NumFactory : IFactory<IConfigurable>
    {
        public enum NumType { Block }

        public static NumFactory Instance { get; } = new NumFactory();

        public IConfigurable FindOrInstantiate(IConfig _config)
        {
            NumConfig numConfig = _config as NumConfig;
            GameObject prefab = Resources.Load<GameObject>("Prefab/Block/" + Mathf.Pow(10, numConfig.TenPower).ToString() + "/Block" + numConfig.Value.ToString());
            GameObject block = Object.Instantiate(prefab);
            block.transform.position = numConfig.Position;
            IConfigurable configurable = block.GetConfigurable();
            configurable.Configure(numConfig);
            return configurable;
        }
    }
}
