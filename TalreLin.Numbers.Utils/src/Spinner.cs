/*
 * Shows or hides a busy overlay and fires the matching start or end UnityEvent. The cancel button
 * is optional and is skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TalreLin.Numbers.Utils
{
    public class Spinner : MonoBehaviour
    {
        [SerializeField]
        GameObject m_BackGround;
        [SerializeField]
        GameObject m_Spinner;
        [SerializeField]
        GameObject m_ButtonCancel;

        public UnityEvent m_CallBackStart;
        public UnityEvent m_CallBackEnd;

        bool        m_IsActive = false;
        public void Active(bool _value)
        {
            m_IsActive = _value;
            m_BackGround.gameObject.SetActive(_value);
            m_Spinner.gameObject.SetActive(_value);

            if(m_ButtonCancel != null)
                m_ButtonCancel.gameObject.SetActive(_value);

            if(_value && m_CallBackStart != null)
                m_CallBackStart.Invoke();
            else if (!_value && m_CallBackEnd != null)
                m_CallBackEnd.Invoke();
        }

        private void FixedUpdate()
        {
            // Adds 30 degrees around Z on every physics step while the component is enabled,
            // whether or not the overlay is shown.
            m_Spinner.transform.rotation = Quaternion.Euler(0,0, m_Spinner.transform.rotation.eulerAngles.z + 30);
        }
    }
}
