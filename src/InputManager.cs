using UnityEngine;

namespace Weltavex
{
    /// <summary>
    /// Steering input as Vector2(roll, move), each in -1..1. Roll is positive for a clockwise turn
    /// as seen from behind the craft; move is positive upward along the craft's up axis. Touch
    /// steering uses a finger on each half of the screen, gyro steering the device's tilt. The
    /// settings are remembered in PlayerPrefs.
    /// </summary>
    public static class InputManager
    {
        public enum inputTypeEnum
        {
            Touch,
            Gyro
        }

        public static inputTypeEnum InputType
        {
            get { return (inputTypeEnum)PlayerPrefs.GetInt("InputType", (int)inputTypeEnum.Touch); }
            set { PlayerPrefs.SetInt("InputType", (int)value); }
        }

        /// <summary>
        /// With secure touch, steering counts only while both fingers are down.
        /// </summary>
        public static bool SecureTouchFlag
        {
            get { return PlayerPrefs.GetInt("SecureTouchFlag", 0) == 1; }
            set { PlayerPrefs.SetInt("SecureTouchFlag", value ? 1 : 0); }
        }

        /// <summary>
        /// Flips the move part: fingers (or tilt) up move the craft down.
        /// </summary>
        public static bool YInverse
        {
            get { return PlayerPrefs.GetInt("YInverse", 0) == 1; }
            set { PlayerPrefs.SetInt("YInverse", value ? 1 : 0); }
        }

        /// <summary>
        /// Scales the player's input before it is clamped to -1..1.
        /// </summary>
        public static float Sensitivity
        {
            get { return PlayerPrefs.GetFloat("Sensitivity", 1f); }
            set { PlayerPrefs.SetFloat("Sensitivity", value); }
        }

        /// <summary>
        /// Resting height of a finger, in screen pixels from the bottom.
        /// </summary>
        public static float YMiddle
        {
            get { return Screen.height * 0.5f; }
        }

        /// <summary>
        /// Finger travel from YMiddle that gives full input.
        /// </summary>
        public static float YHalf
        {
            get { return Screen.height * 0.25f; }
        }

        /// <summary>
        /// The player's steering this frame, from touches or tilt, scaled by Sensitivity.
        /// </summary>
        public static Vector2 GetInput()
        {
            Vector2 input;
            if (InputType == inputTypeEnum.Gyro)
            {
                Vector3 acceleration = Input.acceleration;
                input = new Vector2(acceleration.x, YInverse ? -acceleration.y : acceleration.y);
            }
            else
            {
                input = TouchInput();
            }
            input *= Sensitivity;
            input.x = Mathf.Clamp(input.x, -1f, 1f);
            input.y = Mathf.Clamp(input.y, -1f, 1f);
            return input;
        }

        /// <summary>
        /// Fingers at opposite heights roll (left up and right down turns clockwise), fingers at
        /// the same height move. A finger YHalf from YMiddle gives full input.
        /// </summary>
        public static Vector2 TouchInputCal(Vector2 left, Vector2 right)
        {
            float leftY = Mathf.Clamp((left.y - YMiddle) / YHalf, -1f, 1f);
            float rightY = Mathf.Clamp((right.y - YMiddle) / YHalf, -1f, 1f);
            float roll = (leftY - rightY) * 0.5f;
            float move = (leftY + rightY) * 0.5f;
            if (YInverse)
            {
                move = -move;
            }
            return new Vector2(roll, move);
        }

        /// <summary>
        /// The first finger down on each half of the screen steers; a missing finger rests at
        /// YMiddle, or, with secure touch, stops the steering.
        /// </summary>
        private static Vector2 TouchInput()
        {
            bool leftFlag = false;
            bool rightFlag = false;
            Vector2 left = new Vector2(0f, YMiddle);
            Vector2 right = new Vector2(0f, YMiddle);
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    continue;
                }
                if (touch.position.x < Screen.width * 0.5f)
                {
                    if (!leftFlag)
                    {
                        left = touch.position;
                        leftFlag = true;
                    }
                }
                else if (!rightFlag)
                {
                    right = touch.position;
                    rightFlag = true;
                }
            }
            if (SecureTouchFlag && !(leftFlag && rightFlag))
            {
                return Vector2.zero;
            }
            return TouchInputCal(left, right);
        }
    }
}
