// Stand-in for the Unity engine's audio and Resources: clips are read from WAV files in the Resources folder
// that ships beside the program (length from the WAV header); sources keep their clip and playing state,
// and playback ends after the clip's length. Written for this project; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }

        internal static AudioClip FromWav(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            int channels = BitConverter.ToInt16(data, 22), rate = BitConverter.ToInt32(data, 24), bits = BitConverter.ToInt16(data, 34);
            int at = 12, size = 0;
            while (at + 8 <= data.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(data, at, 4);
                int chunk = BitConverter.ToInt32(data, at + 4);
                if (id == "data") { size = chunk; break; }
                at += 8 + chunk;
            }
            return new AudioClip { name = Path.GetFileNameWithoutExtension(path), length = (float)size / (rate * channels * (bits / 8)) };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip clipValue;
        [SerializeField] bool loopValue;
        float startedAt = -1;

        public AudioClip clip { get { return clipValue; } set { clipValue = value; } }
        public bool loop { get { return loopValue; } set { loopValue = value; } }
        public bool isPlaying
        {
            get { return startedAt >= 0 && clipValue != null && isActiveAndEnabled && (loopValue || Time.time - startedAt < clipValue.length); }
        }
        public void Play() { if (isActiveAndEnabled) startedAt = Time.time; }
        public void Stop() { startedAt = -1; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            GameObject one = new GameObject("One shot audio");
            one.transform.position = position;
            AudioSource source = one.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Destroy(one, clip.length);
        }
    }

    public static class Resources
    {
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly Dictionary<string, AudioClip> loaded = new Dictionary<string, AudioClip>();

        /// <summary>Like Unity, loading the same path again gives the same clip.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(AudioClip) && typeof(T) != typeof(Object)) return null;
            string file = Path.Combine(Folder, path + ".wav");
            if (!loaded.TryGetValue(file, out AudioClip clip) && File.Exists(file)) loaded[file] = clip = AudioClip.FromWav(file);
            return (T)(Object)clip;
        }
    }
}
