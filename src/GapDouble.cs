/*
 * Gap with top and bottom fixed at ±(1.5 + halfY) and a middle block scaled 3 on Y that moves
 * between +halfY and −halfY. It holds stayDuration at each end and loops forever. The paused
 * sequence starts on a timer delayed the same way as GapCross: 0.7 × stayDuration, plus the
 * arrival time modulo one move-plus-stay step, plus 0 or one more step at random.
 */
using DG.Tweening;
using UnityEngine;

namespace Weltavex
{
    public class GapDouble : PlaneCollision
    {
        public Transform top;
        public Transform bottom;
        public Transform middle;
        public float moveDuration;
        public float stayDuration;
        Sequence _seq;

        public override void Init(float centerDis, float halfY, float duration)
        {
            base.Init(centerDis, halfY, duration);
            middle.localScale = new Vector3(1f, 3f, 1f);
            middle.localPosition = new Vector3(0f, halfY, 0f);
            top.localPosition = new Vector3(0f, 1.5f + halfY, 0f);
            bottom.localPosition = new Vector3(0f, -1.5f - halfY, 0f);
            duration = duration% (moveDuration + stayDuration);
            // Kills any sequence left from the previous pooled use.
            if (_seq != null)
                _seq.Kill(false);
            _seq = DOTween.Sequence();
            Tweener t00 = middle.DOLocalMoveY(-halfY, moveDuration);
            Tweener t01 = middle.DOLocalMoveY(halfY, moveDuration);
            _seq.Append(t00).AppendInterval(stayDuration).Append(t01).AppendInterval(stayDuration).SetLoops(-1);

            float delay = stayDuration*0.7f + 
                          duration +
                          (moveDuration + stayDuration) * Random.Range(0, 2);
            WTimerManager.AddTimer(delay, DelayPlayCallback, this);
            _seq.Pause();
        }
        public override void SetDisactive()
        {
            base.SetDisactive();
            _seq.Kill(false);
        }
        void DelayPlayCallback(WSimpleBundle bundle)
        {
            _seq.Play();
        }
    }
}
