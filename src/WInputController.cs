using System.Collections.Generic;
using UnityEngine;

namespace Weltavex
{
    /// <summary>
    /// Reads the touches once a frame and feeds them to every registered gesture recognizer.
    /// A recognizer whose callback belongs to a destroyed object is dropped.
    /// </summary>
    public class WInputController : MonoBehaviour
    {
        public enum Direction4Enum
        {
            UP,
            DOWN,
            LEFT,
            RIGHT
        }

        /// <summary>
        /// A gesture recognizer that this controller feeds.
        /// </summary>
        public abstract class Recognizer
        {
            // False once the owner of the callback has been destroyed.
            internal abstract bool Alive { get; }

            internal abstract void Recognize(Touch[] touches);
        }

        private static readonly List<Recognizer> _RecognizerList = new List<Recognizer>();

        internal static void Add(Recognizer recognizer)
        {
            _RecognizerList.Add(recognizer);
        }

        private void Update()
        {
            Touch[] touches = Input.touches;
            for (int i = _RecognizerList.Count - 1; i >= 0; i--)
            {
                if (!_RecognizerList[i].Alive)
                {
                    _RecognizerList.RemoveAt(i);
                }
            }
            // A callback may register another recognizer; it is fed from the next frame.
            int count = _RecognizerList.Count;
            for (int i = 0; i < count; i++)
            {
                _RecognizerList[i].Recognize(touches);
            }
        }
    }
}
