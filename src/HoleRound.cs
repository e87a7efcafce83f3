/*
 * Scales the hole on X and Y to halfY × sizeFactor, so the gap size sets the hole size.
 */
using UnityEngine;

namespace Weltavex
{
    public class HoleRound : PlaneCollision
    {
        public Transform hole;
        public float sizeFactor = 1f;

        public override void Init(float centerDis, float halfY, float duration)
        {
            base.Init(centerDis, halfY, duration);
            float scale = halfY * sizeFactor;
            hole.localScale = new Vector3(scale, scale, 1f);
        }
    }
}
