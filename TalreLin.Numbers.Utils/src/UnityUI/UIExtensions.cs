/*
 * Two small UI helpers that act only when Refresh is called. One keeps a master toggle exclusive
 * with a list of toggles, and the other mirrors a slider value into a label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TalreLin.Numbers.Utils.UnityUI
{
    public class MultiToogle : MonoBehaviour
    {
        [SerializeField]
        bool m_Enableempty = false;
        [SerializeField]
        Toggle m_Toogle;
        [SerializeField]
        List<Toggle> m_LToogle;

        public void Refresh()
        {
            if (m_LToogle.Count > 0)
            {
                // With the master on, every listed toggle is turned off. With it off, the first
                // listed toggle is turned on unless empty is allowed. An empty list does nothing.
                if (m_Toogle.isOn)
                {
                    for (int i = 0; i < m_LToogle.Count; i++)
                    {
                        m_LToogle[i].isOn = false;
                    }
                }
                else if (!m_Enableempty)
                {
                    m_LToogle[0].isOn = true;
                }
            }
        }
    }

    public class UITextSlider : MonoBehaviour
    {
        [SerializeField]
        Slider m_Slider;
        [SerializeField]
        Text   m_Text;
        [SerializeField]
        string m_Sufix;

        public void Refresh()
        {
            // A value of 0.5 with suffix "%" shows "0.5%", since the number uses the default
            // ToString format.
            m_Text.text = m_Slider.value.ToString() + m_Sufix;
        }
    }
}
