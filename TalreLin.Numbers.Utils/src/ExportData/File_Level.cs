using System.Collections.Generic;
using UnityEngine;

namespace TalreLin.Numbers.ExportData
{
    /// <summary>
    /// A saved level: every element of the world, each with its own record type.
    /// </summary>
    public class File_Level
    {
        public List<Data_Element> m_LElement = new List<Data_Element>();
    }

    public class Data_Element
    {
        public string m_Type;
        public Vector3 m_Position;
    }

    public class Data_Tetriblock : Data_Element
    {
        public int m_TenPow;
        public int m_Value;
    }

    public class Data_Accessoire : Data_Element
    {
        public string m_PrefabName;
    }

    public class Data_Item : Data_Element
    {
        public string m_PrefabName;
    }
}
