/*
 * Gap whose four arms start at ±halfY on Y, meet at ±halfY on X, hold, return, hold, and loop
 * forever. A paused sequence is built on each Init, and a WTimerManager timer plays it. The delay
 * is 0.7 × stayDuration, plus the arrival time modulo moveDuration + stayDuration, plus 0 or one
 * more such step at random.
 */
using DG.Tweening;
using UnityEngine;

namespace Weltavex
{
    public class GapCross : PlaneCollision
    {
        public Transform topLeft;
        public Transform topRight;
        public Transform bottomLeft;
        public Transform bottomRight;

        public float moveDuration;
        public float stayDuration;
        Sequence _seq;

        public override void Init(float centerDis, float halfY, float duration)
        {
            base.Init(centerDis, halfY, duration);
            topLeft.localPosition = new Vector3(0f, halfY);
            topRight.localPosition = new Vector3(0f, halfY);
            bottomLeft.localPosition = new Vector3(0f, -halfY);
            bottomRight.localPosition = new Vector3(0f, -halfY);
            // Example: move 0.5 and stay 1 turn an arrival time of 4.2 into 1.2, so the delay is
            // 0.7 + 1.2, plus 1.5 half the time.
            duration = duration % (moveDuration + stayDuration);
            if (_seq != null)
                _seq.Kill(false);
            _seq = DOTween.Sequence();
            Tweener t00 = topLeft.DOLocalMove(new Vector3(-halfY, 0f, 0f), moveDuration);
            Tweener t01 = topRight.DOLocalMove(new Vector3(halfY, 0f, 0f), moveDuration);
            Tweener t10 = bottomLeft.DOLocalMove(new Vector3(-halfY, 0f, 0f), moveDuration);
            Tweener t11 = bottomRight.DOLocalMove(new Vector3(halfY, 0f, 0f), moveDuration);
            _seq.Append(t00).Join(t01).Join(t10).Join(t11).AppendInterval(stayDuration);
            Tweener t100 = topLeft.DOLocalMove(new Vector3(0f, halfY, 0f), moveDuration);
            Tweener t101 = topRight.DOLocalMove(new Vector3(0f, halfY, 0f), moveDuration);
            Tweener t110 = bottomLeft.DOLocalMove(new Vector3(0f, -halfY, 0f), moveDuration);
            Tweener t111 = bottomRight.DOLocalMove(new Vector3(0f, -halfY, 0f), moveDuration);
            _seq.Append(t100).Join(t101).Join(t110).Join(t111).AppendInterval(stayDuration).SetLoops(-1);
            float delay = stayDuration * 0.7f +
                          duration +
                          (moveDuration + stayDuration) * Random.Range(0, 2);
            WTimerManager.AddTimer(delay, DelayPlayCallback, this);
            _seq.Pause();
        }
        public override void SetDisactive()
        {
            base.SetDisactive();
            // Kills the looping sequence once the obstacle is deactivated.
            _seq.Kill(false);
        }
        void DelayPlayCallback(WSimpleBundle bundle)
        {
            _seq.Play();
        }
    }
}
