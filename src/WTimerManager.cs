using System;
using System.Collections.Generic;
using UnityEngine;

namespace Weltavex
{
    /// <summary>
    /// Delayed and repeated callbacks. A timer fires repeat times, delay seconds apart, then calls
    /// its endCallback; it is dropped without firing once its owner is destroyed. The scene's
    /// WTimerManager runs the timers; without one, the first AddTimer makes a hidden one that
    /// lives through scene loads.
    /// </summary>
    public class WTimerManager : MonoBehaviour
    {
        public class Timer
        {
            internal float delay;
            internal Action<WSimpleBundle> callback;
            internal object owner;
            internal bool ignoreTimeScale;
            internal int repeatLeft;
            internal WSimpleBundle bundle;
            internal Action<WSimpleBundle> endCallback;
            internal float elapsed;
            internal bool removed;

            /// <summary>
            /// True once the owner, when it is a Unity object, has been destroyed.
            /// </summary>
            internal bool OwnerGone
            {
                get { return owner is UnityEngine.Object unityOwner && unityOwner == null; }
            }
        }

        private static readonly List<Timer> _TimerList = new List<Timer>();
        private static WTimerManager _Instance;

        /// <summary>
        /// Calls callback(bundle) after delay seconds, repeat times in all. With ignoreTimeScale the
        /// timer also runs while the game is paused.
        /// </summary>
        public static Timer AddTimer(float delay, Action<WSimpleBundle> callback, object owner,
            bool ignoreTimeScale = false, int repeat = 1, WSimpleBundle bundle = null,
            Action<WSimpleBundle> endCallback = null)
        {
            if (_Instance == null)
            {
                GameObject go = new GameObject("WTimerManager");
                DontDestroyOnLoad(go);
                _Instance = go.AddComponent<WTimerManager>();
            }
            Timer timer = new Timer();
            timer.delay = delay;
            timer.callback = callback;
            timer.owner = owner;
            timer.ignoreTimeScale = ignoreTimeScale;
            timer.repeatLeft = repeat;
            timer.bundle = bundle;
            timer.endCallback = endCallback;
            _TimerList.Add(timer);
            return timer;
        }

        /// <summary>
        /// Stops the timer before it fires again and clears the caller's reference.
        /// </summary>
        public static void RemoveTimer(ref Timer timer)
        {
            if (timer != null)
            {
                // Update drops it from the list, so a callback may remove timers safely.
                timer.removed = true;
                timer = null;
            }
        }

        private void Awake()
        {
            _Instance = this;
        }

        private void Update()
        {
            // Timers added by a callback start counting next frame.
            int count = _TimerList.Count;
            for (int i = 0; i < count && i < _TimerList.Count; i++)
            {
                Timer timer = _TimerList[i];
                if (timer.removed || timer.OwnerGone)
                {
                    timer.removed = true;
                    continue;
                }
                timer.elapsed += timer.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                // A short delay can fire several times in one frame.
                while (!timer.removed && timer.repeatLeft > 0 && timer.elapsed >= timer.delay)
                {
                    timer.elapsed -= timer.delay;
                    timer.repeatLeft--;
                    timer.callback(timer.bundle);
                }
                if (!timer.removed && timer.repeatLeft <= 0)
                {
                    timer.removed = true;
                    if (timer.endCallback != null) timer.endCallback(timer.bundle);
                }
            }
            _TimerList.RemoveAll(t => t.removed);
        }
    }
}
