using System;
using UnityEngine;

namespace Weltavex
{
    /// <summary>
    /// Graphics quality, remembered. Setting it tells every handler on QualityChangeEvent, which
    /// switches the image effects and blurred panels on or off.
    /// </summary>
    public static class KQuality
    {
        public enum QualityEnum
        {
            High,
            Low
        }

        public static event Action<QualityEnum> QualityChangeEvent;

        public static QualityEnum Quality
        {
            get { return (QualityEnum)PlayerPrefs.GetInt("Quality", (int)QualityEnum.High); }
            set
            {
                PlayerPrefs.SetInt("Quality", (int)value);
                if (QualityChangeEvent != null) QualityChangeEvent(value);
            }
        }
    }
}
