/*
 * Saves and restores a level as JSON through one static File_Level. GetWorld snapshots the scene's
 * tetriblocks, accessories and movable items into m_Level, and Sauvegarder writes it to a file.
 * Charger reads a file back into m_Level, and SetWorld spawns a prefab for each stored element.
 * Saving therefore needs GetWorld first, and restoring needs Charger before SetWorld.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TalreLin.Numbers.Core.Menus;
using TalreLin.Numbers.Core.TetriBlock.BT_Generic;
using Newtonsoft.Json;
using UnityEngine.UI;
using TalreLin.Numbers.Core.Furniture.Accessoire;
using TalreLin.Numbers.Core.Furniture;
using TalreLin.Numbers.ExportData;

namespace TalreLin.Numbers.Utils.Save {
    public class Level_File {
        /// <summary>
        /// Every static method here shares this object; Charger replaces it and GetWorld rebuilds
        /// its element list.
        /// </summary>
        public static File_Level m_Level = new File_Level();

        void Update() {
        }
        public static void Sauvegarder(string filename) {
            string levelJson = Serialize(m_Level);

            DataPersistenceExtension.SaveData(filename, levelJson);
        }
        public static File_Level Charger(string filename) {
            m_Level = Deserialize(DataPersistenceExtension.LoadData(filename));

            return m_Level;
        }

        static string Serialize(File_Level _Object) {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            // Auto writes a $type entry where an object's runtime type differs from its declared
            // one, so the Data_Tetriblock, Data_Accessoire and Data_Item entries keep their
            // concrete types.
            settings.TypeNameHandling = TypeNameHandling.Auto;

            return JsonConvert.SerializeObject(_Object, Formatting.None, settings);
        }

        static File_Level Deserialize(string _LevelJson) {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            // This must match Serialize so the $type entries are read back and the OfType filters
            // in SetWorld see the concrete element types.
            settings.TypeNameHandling = TypeNameHandling.Auto;
          
            return JsonConvert.DeserializeObject<File_Level>(_LevelJson, settings);
        }

        public static void GetWorld() {
            // Clearing first makes each call a fresh snapshot instead of appending to the previous
            // one.
            m_Level.m_LElement.Clear();
            List<BT_TetriBlock_Item> LTetriblock = new List<BT_TetriBlock_Item>(GameObject.FindObjectsOfType<BT_TetriBlock_Item>());
            for(int i = 0; i < LTetriblock.Count; i++) {
                Data_Tetriblock EData = new Data_Tetriblock();
                EData.m_Position = LTetriblock[i].transform.position;
                EData.m_TenPow = LTetriblock[i].m_TenPow;
                EData.m_Value = LTetriblock[i].m_Value;
                EData.m_Type = "Tetriblock";
                m_Level.m_LElement.Add(EData);
            }
            List<Accessoire> LAccessoire = new List<Accessoire>(GameObject.FindObjectsOfType<Accessoire>());
            for(int i = 0; i < LAccessoire.Count; i++) {
                Data_Accessoire Acc = new Data_Accessoire();
                Acc.m_Position =  LAccessoire[i].transform.position;
                // Stripping "(Clone)" recovers the resource name that SetWorld loads from
                // "Accessoires/".
                Acc.m_PrefabName = LAccessoire[i].name.Replace("(Clone)", "");
                Acc.m_Type = "Accessoire";
                m_Level.m_LElement.Add(Acc);
            }
            List<MovableProps> LItem = new List<MovableProps>(GameObject.FindObjectsOfType<MovableProps>());
            for(int i = 0; i < LItem.Count; i++) {
                Data_Item DItem = new Data_Item();
                // Items store the position of their m_Movable object, not the root's; SetWorld
                // writes it back to the new instance's first child.
                DItem.m_Position = LItem[i].m_Movable.transform.position;
                DItem.m_PrefabName = LItem[i].transform.name.Replace("(Clone)", "");
                DItem.m_Type = "Item";
                m_Level.m_LElement.Add(DItem);
            }
        }

        public static void SetWorld() {
            // SetWorld adds instances without removing existing ones, and it picks elements by CLR
            // type, not by their m_Type strings.
            List<Data_Tetriblock> LDataTetriblock = m_Level.m_LElement.OfType<Data_Tetriblock>().ToList();
            for(int i = 0; i < LDataTetriblock.Count; i++) {
                // The folder is the power of ten: TenPow 2 and Value 3 give Mathf.Pow(10, 2) =
                // 100, so the path is "Prefab/Block/100/Block3".
                GameObject.Instantiate(Resources.Load("Prefab/Block/" + Mathf.Pow(10, LDataTetriblock[i].m_TenPow).ToString() + "/Block" + LDataTetriblock[i].m_Value.ToString()) as GameObject).transform.position = LDataTetriblock[i].m_Position;
            }
            List<Data_Accessoire> LDataAccessoire = m_Level.m_LElement.OfType<Data_Accessoire>().ToList();
            for(int i = 0; i < LDataAccessoire.Count; i++) {
                GameObject.Instantiate(Resources.Load("Accessoires/" + LDataAccessoire[i].m_PrefabName) as GameObject).transform.position = LDataAccessoire[i].m_Position;
            }
            List<Data_Item> Litem = m_Level.m_LElement.OfType<Data_Item>().ToList();
            for(int i = 0; i < Litem.Count; i++) {
                GameObject.Instantiate(Resources.Load("Prefab/Item/" + Litem[i].m_PrefabName) as GameObject).transform.GetChild(0).position = Litem[i].m_Position;
            }
        }
    }
}
