/*
 * Wraps a function so its value is computed at most once per frame, on the first Value read of
 * that frame.
 */
using System;
using UnityEngine;

namespace TalreLin.Numbers.Utils
{
    public class PerFrameFuncCache<T>
    {
        public PerFrameFuncCache(Func<T> _A)
        {
            m_Proxied = _A;
        }

        public T Value
        {
            get
            {
                if (m_LastFrame != Time.frameCount)
                {
                    m_Cached     = m_Proxied();
                    m_LastFrame = Time.frameCount;
                }

                return m_Cached;
            }
        }

        Func<T> m_Proxied;
        T m_Cached;
        /// <summary>
        /// -1 never equals Time.frameCount, so the first read always calls the function.
        /// </summary>
        int m_LastFrame = -1;
    }
}
