/*
 * Destroys its GameObject once m_Duration seconds have passed since Start. Before that it unloads
 * the optional audio clip through the profile context's speech player provider.
 */
using TalreLin.Numbers.App;
using UnityEngine;

namespace TalreLin.Numbers.Utils
{
    public class TimedAutodestroy : MonoBehaviour
    {
        float m_StartTime;
        public float m_Duration;
        
        public AudioClip audioClipToUnload;
        
        // Start is called before the first frame update
        void Start()
        {
            m_StartTime = Time.time;
        }

        // Update is called once per frame
        void Update()
        {
            // The test is strictly greater: with an m_Duration of 0, the object goes on the first
            // Update whose Time.time exceeds the start time.
            if(Time.time > (m_StartTime + m_Duration))
            {
                if(audioClipToUnload != null)
                {
                    ProfileContextManager.Instance.NumberSentenceToSpeechPlayer.AudioClipProvider.UnloadAudioClip(audioClipToUnload);
                }
                DestroyImmediate(this.gameObject);
            }
        }
    }
}
