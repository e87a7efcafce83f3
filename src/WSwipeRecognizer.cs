using System;
using UnityEngine;

namespace Weltavex
{
    /// <summary>
    /// Recognizes a swipe: fingersRequired fingers go down together and move at least
    /// minimumMovement pixels within minimumDuration..maximumDuration seconds, recognized when they
    /// lift. Its direction is the larger of the horizontal and vertical movement (LEFT toward
    /// smaller x, DOWN toward smaller y). touchMode, autoReset and isActive are accepted, but only
    /// false (the one caller's choice) is supported.
    /// </summary>
    public class WSwipeRecognizer<T> : WInputController.Recognizer where T : WSwipeData, new()
    {
        private Action<T> _recognizeCallback;
        private int _fingersRequired;
        private float _minimumDuration;
        private float _maximumDuration;
        private float _minimumMovement;

        private bool _trackFlag;
        private Vector2 _startPos;
        private Vector2 _currPos;
        private float _startTS;

        /// <summary>
        /// Adds a recognizer that WInputController feeds each frame.
        /// </summary>
        public static WSwipeRecognizer<T> Register(Action<T> recognizeCallback, bool touchMode = false,
            bool autoReset = false, int fingersRequired = 1, float minimumDuration = 0f,
            float maximumDuration = float.MaxValue, float minimumMovement = 1f, bool isActive = false)
        {
            WSwipeRecognizer<T> recognizer = new WSwipeRecognizer<T>();
            recognizer._recognizeCallback = recognizeCallback;
            recognizer._fingersRequired = fingersRequired;
            recognizer._minimumDuration = minimumDuration;
            recognizer._maximumDuration = maximumDuration;
            recognizer._minimumMovement = minimumMovement;
            WInputController.Add(recognizer);
            return recognizer;
        }

        internal override bool Alive
        {
            get
            {
                // A Unity owner compares equal to null once destroyed.
                object target = _recognizeCallback.Target;
                return !(target is UnityEngine.Object) || (UnityEngine.Object)target != null;
            }
        }

        internal override void Recognize(Touch[] touches)
        {
            int downCount = 0;
            bool beganFlag = false;
            Vector2 sum = Vector2.zero;
            for (int i = 0; i < touches.Length; i++)
            {
                TouchPhase phase = touches[i].phase;
                if (phase != TouchPhase.Ended && phase != TouchPhase.Canceled)
                {
                    downCount++;
                }
                beganFlag |= phase == TouchPhase.Began;
                sum += touches[i].position;
            }

            if (!_trackFlag)
            {
                // A swipe starts when the required fingers are down and one of them just landed.
                if (beganFlag && downCount == _fingersRequired)
                {
                    _trackFlag = true;
                    _startPos = sum / touches.Length;
                    _currPos = _startPos;
                    _startTS = Time.unscaledTime;
                }
                return;
            }

            if (downCount > _fingersRequired || touches.Length == 0)
            {
                // Another finger joined, or the fingers are gone without a lift: no swipe.
                _trackFlag = false;
                return;
            }
            _currPos = sum / touches.Length;

            if (downCount != _fingersRequired)
            {
                // A finger lifted: the swipe is over.
                if (Check())
                {
                    Fire();
                }
                _trackFlag = false;
            }
        }

        private bool Check()
        {
            float duration = Time.unscaledTime - _startTS;
            return (_currPos - _startPos).magnitude >= _minimumMovement &&
                   duration >= _minimumDuration &&
                   duration <= _maximumDuration;
        }

        private void Fire()
        {
            Vector2 move = _currPos - _startPos;
            T data = new T();
            if (Mathf.Abs(move.x) >= Mathf.Abs(move.y))
            {
                data.direction4 = move.x < 0f ? WInputController.Direction4Enum.LEFT : WInputController.Direction4Enum.RIGHT;
            }
            else
            {
                data.direction4 = move.y < 0f ? WInputController.Direction4Enum.DOWN : WInputController.Direction4Enum.UP;
            }
            _recognizeCallback(data);
        }
    }
}
