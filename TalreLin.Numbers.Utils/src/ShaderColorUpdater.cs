/*
 * Tints a list of renderers with one colour. Start gives each renderer its own copy of its
 * material. OnManualUpdate, which also runs from OnValidate when inspector values change, writes
 * the colour's RGB into materials that use three named shaders.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalreLin.Numbers.Utils
{
    public class ShaderColorUpdater : MonoBehaviour
    {
        public Color m_Color;

        public List<Renderer> m_TargetToChange = new List<Renderer>();

        void Start()
        {
            //Creation des Material curstom
            for (int i = 0; i < m_TargetToChange.Count; i++)
            {
                if (m_TargetToChange[i] == null)
                    continue;
                // Copying the material keeps later colour changes on this renderer instead of on
                // every user of the shared asset.
                m_TargetToChange[i].sharedMaterial = new Material(m_TargetToChange[i].sharedMaterial);
            }
        }

        public void OnManualUpdate()
        {
            for (int i = 0; i < m_TargetToChange.Count; i++)
            {
                if (m_TargetToChange[i] == null)
                    continue;

                Material mat = m_TargetToChange[i].sharedMaterial;
                Color c = mat.color;
                c.r = m_Color.r;
                c.g = m_Color.g;
                // Only RGB is taken from m_Color, and the material's existing alpha is kept.
                // Materials using any other shader are left unchanged.
                c.b = m_Color.b;

                if (mat.shader.name == "Sprites/Default")
                {
                    mat.color = c;
                }
                else if (mat.shader.name == "Painter/Teinte")
                {
                    mat.color = c;
                }
                else if (mat.shader.name == "Painter/Produit")
                {
                    mat.color = c;
                }
            }
        }

        private void OnValidate()
        {
            OnManualUpdate();
        }
    }
}
