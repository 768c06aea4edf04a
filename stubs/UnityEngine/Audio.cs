// A plain stand-in for the Unity engine: audio clips and sources. A blank clip is silence.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float[] data = new float[0];
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 1;
        public int samples => data.Length / channels;
        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

        public bool GetData(float[] target, int offsetSamples)
        {
            int start = offsetSamples * channels;
            Array.Clear(target);
            if (start < data.Length) Array.Copy(data, start, target, 0, Math.Min(target.Length, data.Length - start));
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        bool playing, paused;
        float position;

        public bool isPlaying => playing && !paused;

        public float time
        {
            get { return position; }
            set { position = value; }
        }

        public int timeSamples
        {
            get { return clip == null ? 0 : (int)(position * clip.frequency); }
            set { position = clip == null ? 0 : (float)value / clip.frequency; }
        }

        public void Play()
        {
            playing = true;
            paused = false;
        }

        public void Stop()
        {
            playing = paused = false;
            position = 0;
        }

        public void Pause() => paused = true;

        public void UnPause() => paused = false;

        /// <summary>
        /// Both overloads do nothing in this stub, while Unity plays the clip once on this source.
        /// </summary>
        public void PlayOneShot(AudioClip shot) { }

        public void PlayOneShot(AudioClip shot, float volumeScale) { }

        // Time passes for every playing source; a clip that ends stops unless it loops
        internal static void Advance(float dt)
        {
            foreach (AudioSource s in Engine.Find(typeof(AudioSource), false).Cast<AudioSource>())
            {
                if (!s.isPlaying || !s.enabled) continue;
                s.position += dt * s.pitch;
                float length = s.clip == null ? 0 : s.clip.length;
                if (s.position < length) continue;
                if (s.loop && length > 0) s.position %= length;
                else s.Stop();
            }
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }
}
