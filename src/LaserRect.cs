/*
 * Each laser is placed at halfY + minDis and stretched to twice that plus laserWidth. Example:
 * halfY 1.5 gives 3.5 and a scale of 7.5.
 */
using UnityEngine;

namespace Weltavex
{
    public class LaserRect : PlaneCollision
    {
        public Transform[] laserArr;

        public float minDis = 2f;
        public float laserWidth = 0.5f;

        public override void Init(float centerDis, float halfY, float duration)
        {
            base.Init(centerDis, halfY, duration);
            float diffY = halfY + minDis;
            float scaleX = diffY * 2f + laserWidth;
            for (int i = 0; i < laserArr.Length; i++)
            {
                laserArr[i].localPosition = new Vector3(0f, diffY, 0f);
                laserArr[i].localScale = new Vector3(scaleX, 1f, laserWidth);
            }
        }
    }
}
