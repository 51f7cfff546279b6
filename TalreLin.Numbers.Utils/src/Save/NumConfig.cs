/*
 * Holds the data for one number element used by the save and factory system: prefab, root object
 * and position, plus its value, power of ten, fold flag and sub-values.
 */
using System.Collections.Generic;
using TalreLin.Numbers.Core.Furniture;
using TalreLin.Numbers.Core.Furniture.Accessoire;
using TalreLin.Numbers.Core.Furniture.Receptor;
using TalreLin.Numbers.Core.Menus;
using TalreLin.Numbers.Core.Menus.Interface.Toolbox;
using TalreLin.Numbers.Utils.Save.Configurable;
using TalreLin.Numbers.Utils.Save.Factory;
using Zenject;
using UnityEngine;
using static TalreLin.Numbers.Utils.Save.Factory.NumFactory;
using TalreLin.Numbers.Core.Menus.Interface.Map;

namespace TalreLin.Numbers.Utils.Save
    {


    public class NumConfig : IConfig
    {
        public string PrefabName { get; set; }
        public string RootObject { get; set; }
        public Vector3 Position { get; set; }
        /// <summary>
        /// Because it is static, one flag is shared by all configs and is not part of any
        /// instance's serialized data.
        /// </summary>
        public static bool m_AllowMoveOnly = false;
        public NumType NumT { get; set; }
        public int Value { get; set; }
        public int TenPower { get; set; }
        public bool Fold { get; set; }

        public List<int> SubValue { get; set; }
        public int FullValue { get; set; }


        public NumConfig()
        {
            // Starting with an empty list lets callers add sub-values without a null check.
            SubValue = new List<int>();
            TenPower = 0;
        }
    }
}
