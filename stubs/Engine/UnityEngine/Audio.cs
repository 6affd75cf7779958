// Stand-in for the Unity engine's audio (AudioSource, AudioClip, AudioListener): sources keep their values,
// play for the clip's length on the frame loop (real time) and print the clip they play; no sound is made.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] private float m_Length;
        [SerializeField] private int m_Frequency = 44100;
        [SerializeField] private int m_Channels = 1;

        private AudioClip() { }
        /// <summary>Stand-in only: a clip of that name and length in seconds, for the scene builder.</summary>
        public AudioClip(string name, float length = 1f) { this.name = name; m_Length = length; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip(name, (float)lengthSamples / frequency) { m_Channels = channels, m_Frequency = frequency };
        }

        public float length { get { return m_Length; } }
        public int frequency { get { return m_Frequency; } }
        public int channels { get { return m_Channels; } }
        public int samples { get { return (int)(m_Length * m_Frequency); } }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private int m_Priority = 128;
        [SerializeField] private float m_SpatialBlend;

        private bool playing, paused;
        private float time_, delay;

        private static readonly List<AudioSource> sounding = new List<AudioSource>();

        /// <summary>Stand-in only, for the host and tests: each clip started (source, clip, volume).</summary>
        public static event Action<AudioSource, AudioClip, float> Played;

        static AudioSource()
        {
            World.frameHooks.Add(RunAll);
            World.resetHooks.Add(sounding.Clear);
        }

        private static void RunAll()
        {
            foreach (var s in sounding.ToArray())
            {
                if (s.destroyed) { sounding.Remove(s); continue; }
                if (s.paused || AudioListener.pause) continue;
                var dt = Time.unscaledDeltaTime;
                if (s.delay > 0)
                {
                    s.delay -= dt;
                    if (s.delay > 0) continue;
                    s.Print(s.m_Clip, s.m_Volume);
                    dt = -s.delay;
                    s.delay = 0;
                }
                // The play position advances by frame time times the absolute pitch, so a negative
                // pitch counts forward here. Unity plays the clip backwards with a negative pitch.
                s.time_ += dt * Math.Abs(s.m_Pitch);
                var length = s.m_Clip == null ? 0f : s.m_Clip.length;
                if (s.time_ < length) continue;
                if (s.m_Loop && length > 0) s.time_ %= length;
                else s.Stop();
            }
        }

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        /// <summary>
        /// Priority and spatialBlend are only stored in this stub and never change what is printed.
        /// In Unity they affect voice selection and 3D panning.
        /// </summary>
        public int priority { get { return m_Priority; } set { m_Priority = value; } }
        public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = Mathf.Clamp01(value); } }
        /// <summary>True from Play until the clip ends (or Stop/Pause); a delayed play counts from the call.</summary>
        public bool isPlaying { get { return playing && !paused; } }
        public float time
        {
            get { return time_; }
            set { time_ = Math.Max(0f, value); }
        }

        public void Play() { Start(0f); }
        public void Play(ulong delay) { Start(delay / 44100f); }
        public void PlayDelayed(float delay) { Start(delay); }

        private void Start(float after)
        {
            // Play on a disabled source returns silently here, where Unity also logs a warning
            // that a disabled audio source cannot play.
            if (m_Clip == null || !isActiveAndEnabled) return;
            playing = true;
            paused = false;
            time_ = 0;
            delay = after;
            if (!sounding.Contains(this)) sounding.Add(this);
            if (after <= 0) Print(m_Clip, m_Volume);
        }

        public void Stop()
        {
            playing = paused = false;
            time_ = 0;
            delay = 0;
            sounding.Remove(this);
        }

        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }

        /// <summary>Plays the clip once over whatever the source plays, at volume × volumeScale; isPlaying is not changed.</summary>
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            Print(clip, m_Volume * volumeScale);
        }

        private void Print(AudioClip clip, float volume)
        {
            var heard = m_Mute ? 0f : volume;
            Console.WriteLine("[audio] " + clip.name + " volume " + heard.ToString("0.##", CultureInfo.InvariantCulture) + (m_Mute ? " (muted)" : ""));
            if (Played != null) Played(this, clip, heard);
        }

        internal override void EngineEnable() { if (m_PlayOnAwake && m_Clip != null) Play(); }
        internal override void EngineDisable() { Stop(); }
        internal override void EngineDestroy() { Stop(); }
    }
}
