using System;
using UnityEngine;

namespace Weltavex
{
    public static class KTransform
    {
        /// <summary>
        /// A position and euler rotation set in the inspector, as the tutorial's obstacles use.
        /// </summary>
        [Serializable]
        public class SimpleTrans
        {
            public Vector3 pos;
            public Vector3 rot;
        }
    }
}
