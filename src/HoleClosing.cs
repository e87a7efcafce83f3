/*
 * Arrows start at 4 + minDis ± disDiff, alternating signs, and each slides by halfY × halfYScale −
 * 4 when the plane is 30 units away. Example: minDis 22, disDiff 1.5, halfY 2 and scale 0.2 move
 * the first from 27.5 to 23.9 and the second from 24.5 to 20.9.
 */
using DG.Tweening;
using UnityEngine;

namespace Weltavex
{
    public class HoleClosing : PlaneCollision
    {
        public Transform[] collisionArr;

        public float disDiff = 1.5f;
        public float minDis = 22f;
        public float halfYScale = 0.2f;

        public override void Init(float centerDis, float halfY, float duration)
        {
            base.Init(centerDis, halfY, duration);
            int index = 1;
            float pZ = transform.position.z;
            float planeZ = PlaneController.Instance.transform.position.z;
            float halfDuration = (30f) / PlaneController.Instance.gameZSpeed + 0.2f;
            float delay = (pZ - planeZ - 30f) / PlaneController.Instance.gameZSpeed;
            for (int i = 0; i < collisionArr.Length; i++)
            {
                // Clears tweens from the pooled object's previous use.
                collisionArr[i].DOKill();
                float diffY = 4f + minDis + disDiff * index;
                // 设置箭头初始位置
                collisionArr[i].localPosition = new Vector3(0, diffY);
                // 设置箭头最终位置
                diffY += halfY*halfYScale - 4f;
                collisionArr[i].DOLocalMoveY(diffY, halfDuration).SetDelay(delay).SetEase(Ease.Linear);
                index = -index;
            }
        }
    }
}
