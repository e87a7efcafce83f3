/*
 * On each Init, activates one child of rotateTrans at random and hides the rest, so a pooled
 * obstacle shows a new variant on every spawn.
 */
using UnityEngine;

namespace Weltavex
{
    public class RandomCollision : PlaneCollision
    {
        public override void Init(float centerDis, float halfY, float duration)
        {
            base.Init(centerDis, halfY, duration);
            if (rotateTrans != null)
            {
                int index = Random.Range(0, rotateTrans.childCount);
                for (int i = 0; i < rotateTrans.childCount; i++)
                {
                    rotateTrans.GetChild(i).gameObject.SetActive(i == index);
                }
            }
        }
    }
}
