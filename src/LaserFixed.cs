/*
 * Scales the laser uniformly by halfY × scaleFactor.
 */
using UnityEngine;

namespace Weltavex
{
    public class LaserFixed : PlaneCollision
    {
        public Transform laser;
        public float scaleFactor;

        public override void Init(float centerDis, float halfY, float duration)
        {
            base.Init(centerDis, halfY, duration);
            laser.localScale = Vector3.one * halfY * scaleFactor;
        }

    }
}
