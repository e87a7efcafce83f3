/*
 * Two PlaneCollision variants that place child transforms around the base Init. Roller resets its
 * pedestal rotation and, when pedestalRange is positive, moves the pedestal to a PointOnRing
 * result between 90 and 91, scaled by that range.
 */
using UnityEngine;

namespace Weltavex
{
    public class Roller:PlaneCollision
    {
        public Transform pedestal;
        public float pedestalRange;
        public override void Init(float centerDis, float halfY, float duration)
        {
            pedestal.localEulerAngles =Vector3.zero;

            if (pedestalRange> 0)
            {
                UnityRandom r = new UnityRandom();
                float angle = 90f;
                float range = 1f;
                pedestal.localPosition = r.PointOnRing(angle, angle+range) * pedestalRange;
            }

            base.Init(centerDis, halfY, duration);
        }

        public override void SetDisactive()
        {
            base.SetDisactive();
        }
    }
    public class WaveUnit : PlaneCollision
    {
        public Transform top;
        public Transform bottom;

        public float minDis = 0.5f;

        public override void Init(float centerDis, float halfY, float duration)
        {
            base.Init(centerDis, halfY, duration);

            // For example, with halfY 2 and minDis 0.5, top sits at y 2.5 and bottom at y -1.5.
            top.localPosition = new Vector3(0, halfY + minDis, 0);
            bottom.localPosition =new Vector3(0,  -halfY + minDis,0);
        }

    }
}
