/*
 * Plays audio clips by adding a fresh AudioSource to a given GameObject. The string overload first
 * loads the clip from Resources. ProfileContextManager exposes one shared instance holding a
 * speech player, whose clip provider can release a clip's audio data.
 */
using UnityEngine;

namespace TalreLin.Numbers.Audio
{
    public static class SoundMgr
    {
        /// <summary>
        /// Plays the clip at a Resources path.
        /// </summary>
        public static AudioSource PlaySound(string _sound, GameObject _go, float _vol = 1, bool _repeat = false)
        {
            // Resources.Load returns null when no clip exists at that path, and the new source
            // then gets a null clip.
            return PlaySound(Resources.Load<AudioClip>(_sound), _go, _vol, _repeat);
        }

        /// <summary>
        /// Plays the clip on a new AudioSource of the GameObject, so sounds can overlap.
        /// </summary>
        public static AudioSource PlaySound(AudioClip _sound, GameObject _go, float _vol = 1, bool _repeat = false)
        {
            // Each call adds another component, which nothing here removes. The returned source is
            // the caller's handle to stop or destroy it.
            AudioSource source = _go.AddComponent<AudioSource>();
            source.clip = _sound;
            source.volume = _vol;
            source.loop = _repeat;
            source.Play();
            return source;
        }
    }

    public class NumberSentenceToSpeechPlayer
    {
        public AudioClipProvider AudioClipProvider { get; } = new AudioClipProvider();
    }

    public class AudioClipProvider
    {
        public void UnloadAudioClip(AudioClip clip)
        {
            // Frees only the loaded sample data; the clip object itself stays.
            clip.UnloadAudioData();
        }
    }
}

namespace TalreLin.Numbers.App
{
    using TalreLin.Numbers.Audio;

    public class ProfileContextManager
    {
        public static ProfileContextManager Instance { get; } = new ProfileContextManager();

        public NumberSentenceToSpeechPlayer NumberSentenceToSpeechPlayer { get; } = new NumberSentenceToSpeechPlayer();
    }
}
