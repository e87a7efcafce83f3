/*
 * Places the two halves at ±halfY, leaving an opening 2 × halfY tall centred on the obstacle.
 */
using UnityEngine;

namespace Weltavex
{
    public class GapNormal : PlaneCollision
    {
        public Transform top;
        public Transform bottom;

        public override void Init(float centerDis, float halfY, float duration)
        {
            base.Init(centerDis, halfY, duration);
            top.localPosition = new Vector3(0f, halfY);
            bottom.localPosition = new Vector3(0f, -halfY);
        }
    }
}
