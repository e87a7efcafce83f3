/*
 * Gap obstacle whose top and bottom halves start at ±5 and slide linearly to ±halfY × halfYScale.
 * The slide begins when the plane is 30 units away and takes 30/speed + 0.2 s. Example: 100 units
 * away at speed 50 gives a 1.4 s delay and a 0.8 s slide.
 */
using DG.Tweening;
using UnityEngine;

namespace Weltavex
{
    public class GapClosing : PlaneCollision
    {
        public Transform top;
        public Transform bottom;
        public float halfYScale = 0.1f;

        public override void Init(float centerDis, float halfY, float duration)
        {
            base.Init(centerDis, halfY, duration);
            // Stops tweens left over from the pooled object's previous use before its positions
            // are reset.
            top.DOKill();
            bottom.DOKill();
            top.localPosition = new Vector3(0f, 5f, 0f);
            bottom.localPosition = new Vector3(0f, -5f, 0f);
            float pZ = transform.position.z;
            float planeZ = PlaneController.Instance.transform.position.z;
            float halfDuration = (30) / PlaneController.Instance.gameZSpeed + 0.2f;
            float delay = (pZ - planeZ - 30f) / PlaneController.Instance.gameZSpeed;
            top.DOLocalMoveY(halfY * halfYScale, halfDuration).SetDelay(delay).SetEase(Ease.Linear);
            bottom.DOLocalMoveY(-halfY * halfYScale, halfDuration).SetDelay(delay).SetEase(Ease.Linear);
        }
    }
}
