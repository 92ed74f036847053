// Stand-in for Unity's audio: clips are blank, sources remember what they played, the mixer keeps
// its exposed parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>Set once the source has played, for a test to read.</summary>
        public bool isPlaying { get; private set; }
        /// <summary>The clips played by Play and PlayOneShot, in order, for a test to read.</summary>
        public List<AudioClip> played { get; } = new List<AudioClip>();

        public void Play() => PlayOneShot(clip);

        public void PlayOneShot(AudioClip oneShot)
        {
            isPlaying = true;
            played.Add(oneShot);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}
