using TalreLin.Numbers.Audio;
using UnityEngine;

namespace TalreLin.Numbers.Utils
{
    /// <summary>
    /// Both overloads forward to SoundMgr, passing the calling component's GameObject along with
    /// the volume and repeat flag unchanged.
    /// </summary>
    public static class MonoExtension
    {
        /// <summary>
        /// Plays the sound.
        /// </summary>
        /// <returns>The audio source playing the sound.</returns>
        /// <param name="_sound">Sound(path in Resources).</param>
        /// <param name="_vol">Vol (default 1).</param>
        /// <param name="_repeat">If set to <c>true</c> repeat.</param>
        public static AudioSource PlaySound(this MonoBehaviour _mono, string _sound, float _vol = 1, bool _repeat = false)
        {
            return SoundMgr.PlaySound(_sound, _mono.gameObject, _vol, _repeat);
        }

        /// <summary>
        /// Plays the sound.
        /// </summary>
        /// <returns>The audio source playing the sound.</returns>
        /// <param name="_sound">Sound(clip).</param>
        /// <param name="_vol">Vol (default 1).</param>
        /// <param name="_repeat">If set to <c>true</c> repeat.</param>
        public static AudioSource PlaySound(this MonoBehaviour _mono, AudioClip _sound, float _vol = 1, bool _repeat = false)
        {
            return SoundMgr.PlaySound(_sound, _mono.gameObject, _vol, _repeat);
        }
    }
}
