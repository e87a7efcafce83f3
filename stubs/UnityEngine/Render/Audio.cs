// Stand-in for Unity's AudioSource and AudioClip (no Unity here): no sound; a playing source's time runs with the clock.
using System;

namespace UnityEngine
{
    /// Unity loads clips from assets; the stand-in's player makes them with new AudioClip { name = ..., length = ... }.
    public class AudioClip : Object
    {
        /// Seconds; 0 means unknown, and a source then plays it without end.
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip _clip;
        bool _playing;
        float _time, _stamp;

        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public bool loop { get; set; }

        /// A new clip stops the one playing.
        public AudioClip clip
        {
            get { return _clip; }
            set { if (value != _clip) Stop(); _clip = value; }
        }

        public bool isPlaying { get { Advance(); return _playing; } }

        /// Starts over if playing, else starts from time (0 after Stop).
        public void Play()
        {
            if (_clip == null || !enabled || !gameObject.activeInHierarchy) return;
            Advance();
            if (_playing) _time = 0f;
            _playing = true;
            _stamp = Now;
        }

        public void Stop() { _playing = false; _time = 0f; }

        /// A sound effect over whatever plays; nothing to hear here.
        public void PlayOneShot(AudioClip clip) { }

        // Sound runs on real time, so it goes on while timeScale is 0.
        static float Now => Time.unscaledTime;

        // Brings time up to the clock: wraps when looping, stops at the clip's end otherwise;
        // a source that was disabled or whose object went inactive has stopped.
        void Advance()
        {
            if (!_playing) return;
            if (!enabled || !gameObject.activeInHierarchy) { Stop(); return; }
            float now = Now;
            _time += Math.Max(0f, now - _stamp);
            _stamp = now;
            float length = _clip.length;
            if (length > 0f && _time >= length)
            {
                if (loop) _time %= length;
                else Stop();
            }
        }
    }
}
