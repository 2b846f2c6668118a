// Stand-in for the Unity engine: AudioSource and AudioClip. Not Unity's code: written from the
// game's calls. Nothing is heard: each play and stop is printed ("[audio] "), and a source plays
// for its clip's length in unscaled time (audio ignores Time.timeScale, as in Unity).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        AudioClip() { }

        /// <summary>A blank clip of lengthSamples / frequency seconds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        float m_Volume = 1f;
        float m_Time, m_Delay = -1f;
        bool m_Playing;
        readonly List<float> m_OneShots = new List<float>();

        /// <summary>Changing the clip stops the one playing.</summary>
        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (!ReferenceEquals(value, m_Clip)) m_Playing = false;
                m_Clip = value;
            }
        }
        public bool loop { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool isPlaying { get { return m_Playing || m_OneShots.Count > 0; } }

        public void Play() { PlayDelayed(0f); }
        /// <summary>The delay is in samples at 44.1 kHz.</summary>
        public void Play(ulong delay) { PlayDelayed(delay / 44100f); }
        public void PlayDelayed(float delay)
        {
            m_Playing = false;
            m_Delay = delay;
            if (delay <= 0f) Begin();
        }

        void Begin()
        {
            m_Delay = -1f;
            if (clip == null) return;
            m_Playing = true;
            m_Time = 0f;
            Engine.Print("[audio] " + name + ": play " + clip.name + (loop ? " loop" : ""));
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            m_OneShots.Add(clip.length);
            Engine.Print("[audio] " + name + ": one-shot " + clip.name);
        }

        public void Stop()
        {
            bool was = isPlaying;
            Silence();
            if (was) Engine.Print("[audio] " + name + ": stop");
        }

        void Silence()
        {
            m_Playing = false;
            m_Delay = -1f;
            m_OneShots.Clear();
        }

        void OnDisable() { Silence(); }

        internal override void EngineUpdate(float deltaTime)
        {
            float dt = Time.unscaledDeltaTime;
            if (m_Delay >= 0f && (m_Delay -= dt) <= 0f) Begin();
            else if (m_Playing && (m_Time += dt) >= clip.length)
            {
                if (loop) m_Time = clip.length > 0f ? m_Time % clip.length : 0f;
                else m_Playing = false;
            }
            for (int i = m_OneShots.Count - 1; i >= 0; i--)
                if ((m_OneShots[i] -= dt) <= 0f) m_OneShots.RemoveAt(i);
        }
    }
}
