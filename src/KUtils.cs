using System.Collections;
using UnityEngine;

namespace Weltavex
{
    /// <summary>
    /// Small helpers: colour, value mapping, random numbers, collections and prefab copies.
    /// </summary>
    public static class KUtils
    {
        /// <summary>
        /// Hue, saturation and value in x, y and z, each 0..1.
        /// </summary>
        public static Vector3 RGBToHSV(Color color)
        {
            float h, s, v;
            Color.RGBToHSV(color, out h, out s, out v);
            return new Vector3(h, s, v);
        }

        /// <summary>
        /// Maps value from fromLow..fromHigh onto toLow..toHigh in a straight line, held inside
        /// the target range; for example 0.5 in 0..1 gives 0.45 in 0.2..0.7.
        /// </summary>
        public static float CalValueByLimit(float value, float fromLow, float fromHigh, float toLow, float toHigh)
        {
            float t = Mathf.Clamp01((value - fromLow) / (fromHigh - fromLow));
            return toLow + (toHigh - toLow) * t;
        }

        /// <summary>
        /// A random number from the normal (Gaussian) distribution with this mean and standard
        /// deviation.
        /// </summary>
        public static float NormalDistribution(float mean, float standardDeviation)
        {
            // Box-Muller: two uniform numbers give one standard normal one.
            float u1 = 1f - Random.Range(0f, 1f);
            while (u1 <= 0f)
            {
                u1 = 1f - Random.Range(0f, 1f);
            }
            float u2 = Random.Range(0f, 1f);
            float standard = Mathf.Sqrt(-2f * (float)System.Math.Log(u1)) * Mathf.Cos(2f * Mathf.PI * u2);
            return mean + standardDeviation * standard;
        }

        /// <summary>
        /// True for null or for a collection (or string) with nothing in it.
        /// </summary>
        public static bool IsNullOrEmpty(IEnumerable collection)
        {
            if (collection == null)
            {
                return true;
            }
            return !collection.GetEnumerator().MoveNext();
        }

        /// <summary>
        /// A copy of the prefab under parent with the prefab's own local position, rotation and
        /// scale.
        /// </summary>
        public static T InstantiateComByPrefabTrans<T>(this T prefab, Transform parent) where T : Component
        {
            T copy = Object.Instantiate(prefab);
            CopyLocalPose(prefab.transform, copy.transform, parent);
            return copy;
        }

        public static GameObject InstantiateGOByPrefabTrans(this GameObject prefab, Transform parent)
        {
            GameObject copy = Object.Instantiate(prefab);
            CopyLocalPose(prefab.transform, copy.transform, parent);
            return copy;
        }

        private static void CopyLocalPose(Transform prefab, Transform copy, Transform parent)
        {
            copy.SetParent(parent, false);
            copy.localPosition = prefab.localPosition;
            copy.localRotation = prefab.localRotation;
            copy.localScale = prefab.localScale;
        }
    }
}
