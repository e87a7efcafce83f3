/*
 * Places each piece at halfY + minDis ± disDiff, alternating signs. Example: halfY 1.5 gives 25,
 * then 22.
 */
using UnityEngine;

namespace Weltavex
{
    public class HoleRect : PlaneCollision
    {
        public Transform[] collisionArr;

        public float disDiff = 1.5f;
        public float minDis = 22f;

        public override void Init(float centerDis, float halfY, float duration)
        {
            base.Init(centerDis, halfY, duration);
            int index = 1;
            for (int i = 0; i < collisionArr.Length; i++)
            {
                float diffY = halfY + minDis + disDiff*index;
                collisionArr[i].localPosition = new Vector3(0, diffY);
                index = -index;
            }
        }
    }
}
