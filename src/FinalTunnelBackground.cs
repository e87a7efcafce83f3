/*
 * Arranges pooled side pieces in a ring around the tunnel axis and now and then reshapes the ring
 * to a new random set of angles. GenerateTargets builds ascending angles from 0 toward 360. On the
 * first build it spawns a side at each angle. On later builds, TransformToTargets matches the
 * existing sides to the new angles, spawns extra sides and flags surplus ones. When the tweens
 * end, TransformFinish despawns the flagged sides, commits the targets and, while Gaming,
 * schedules the next reshape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
#pragma warning disable 0618

namespace Weltavex
{ 
    public class FinalTunnelBackground : Background
    {
        #region Inner Type
        /// <summary>
        /// currTarget is where the piece is heading now; lastTarget is where it came to rest at the
        /// last TransformFinish.
        /// </summary>
        [System.Serializable]
        public class Side
        {
            public Transform trans;
            [HideInInspector]
            public Target currTarget;
            public Target lastTarget;
            public bool deleteFlag;

            public Side(Target currT)
            {
                currTarget = currT;
            }
        }

        /// <summary>
        /// An angle in degrees measured from +Y toward +X, plus a radius. The setter copies the
        /// angle into the public angleZForShow field.
        /// </summary>
        [System.Serializable]
        public class Target
        {
            private float _angleZ;
            public float angleZForShow;
            public float distanceXY;
            public float angleZ
            {
                get { return _angleZ; }
                private set
                {
                    _angleZ = value;
                    angleZForShow = _angleZ;
                }
            }

            /// <summary>
            /// Draws the radius through _Instance, so Init must have run before any target is
            /// built.
            /// </summary>
            public Target(float angle)
            {
                angleZ = angle;
                distanceXY = UnityEngine.Random.Range(_Instance.distanceXYMin, _Instance.distanceXYMax);
            }

            public Target(Target ts)
            {
                angleZ = ts.angleZ;
                distanceXY = ts.distanceXY;
            }
        }

        /// <summary>
        /// Sorts ascending by currTarget angle; the matching pass walks sides in this order.
        /// </summary>
        public class SideSorter : IComparer<Side>
        {
            public int Compare(Side s1, Side s2)
            {
                return s1.currTarget.angleZ.CompareTo(s2.currTarget.angleZ);
            }
        }
        #endregion

        #region Public Property

        private static FinalTunnelBackground _Instance;

        public Transform sidePrefab;
        public float angleZMin = 10;
        public float angleZMax = 130;
        public float distanceXYMin = 10;
        public float distanceXYMax = 13;
        public int sideCountMin = 3;
        public int sideCountMax = 15;
        [Range(0, 1)]
        public float sideCountConvergent = 0.2f; //越大集中力越强可容纳的sideCountMax值越大
        public float transformDuration = 2f;
        public float stayDurationL = 10f;
        public float stayDurationH = 20f;

        /// <summary>
        /// While set, GenerateTargets returns at once; TransformFinish clears it.
        /// </summary>
        public bool _transformFlag = false;
        private List<Target> _targetList;
        public List<Side> _sideList;
        private List<Side> _tempSideList;
        private int _targetCount = 0;
        private float _targetAngleZ;




        #endregion

        #region Public Method
        public static void Test()
        {
            _Instance.GenerateTargets();
        }

        /// <summary>
        /// Angle 0 points along +Y; for example, angle 90 with distance 10 gives (10, 0, 0).
        /// </summary>
        private Vector3 CalPos(float angleZ, float distanceXY)
        {
            Vector3 pos = new Vector3(distanceXY * Mathf.Sin(angleZ * Mathf.Deg2Rad), distanceXY * Mathf.Cos(angleZ * Mathf.Deg2Rad), 0);
            return pos;
        }

        /// <summary>
        /// Returns true and leaves the index unchanged when it already points at the last side. For
        /// example, with 5 sides, index 4 stays 4.
        /// </summary>
        private bool CheckSideIndex(ref int sideIndex)
        {
            if (sideIndex >= _sideList.Count - 1)
            {
                return true;
            }
            sideIndex++;
            return false;
        }

        private Side CreateSide(Target target, ref List<Side> list)
        {
            return CreateSide(target, target.angleZ, target.distanceXY, ref list);
        }

        /// <summary>
        /// The spawn place can differ from the target, so a new side can start where a neighbour
        /// rested and then tween outward.
        /// </summary>
        private Side CreateSide(Target target, float angleZ, float distanceXY, ref List<Side> list)
        {
            Side s = new Side(target);
            s.trans = KPool.Spawn(sidePrefab, CalPos(angleZ, distanceXY), Quaternion.Euler(0, 0, -angleZ), transform);
            s.trans.localScale =new Vector3(150,5,1.5f);
            list.Add(s);
            return s;
        }

        /// <summary>
        /// New sides go into _tempSideList, so the indices of _sideList stay stable during
        /// matching.
        /// </summary>
        private void CreateSideByLast(int i, int sideIndex)
        {
            Side s = CreateSide(_targetList[i], _sideList[sideIndex].lastTarget.angleZ, _sideList[sideIndex].lastTarget.distanceXY, ref _tempSideList);
            TransformSide(s, i);
        }

        private void CreateTargets()
        {
            for (int i = 0; i < _targetList.Count; i++)
            {
                Side s = CreateSide(_targetList[i], ref _sideList);
                s.trans.name =  i.ToString();
            }
            TransformFinish(null);
        }

        private float GenerateAngleZ(float targetAngleZ)
        {
            float angle = KUtils.NormalDistribution(targetAngleZ, 10);
            angle = Mathf.Clamp(angle, angleZMin, angleZMax);
            return angle;
        }

        private void GameStatusHandler(GameManager.GameStatusEnum status)
        {
            switch(status){
                case GameManager.GameStatusEnum.Gaming:
                    if (RenderManager.CurrTheme == GameManager.ThemeEnum.Immersion)
        		        WTimerManager.AddTimer(UnityEngine.Random.Range(stayDurationL, stayDurationH) - 1, StayCallback, this);
        		    break;

            }
        }

        private void GenerateTargets()
        {
            if(_transformFlag){
                return;
            }
            _transformFlag = true;

            // The integer Random.Range excludes its max, so the count lies in [sideCountMin,
            // sideCountMax - 1].
            _targetCount =UnityEngine.Random.Range(sideCountMin, sideCountMax);
            _targetList = new List<Target>();

            // This equals 360 / n; for example, n = 6 gives 180 - 4 * 30 = 60 degrees per gap.
            _targetAngleZ = 180f - (_targetCount - 2) * 180f / _targetCount;
            Target target = new Target(0);
            _targetList.Add(target);

            int index = 1;
            bool breakFlag = true;
            while (breakFlag)
            {
                float angle = GenerateAngleZ(_targetAngleZ);
                // Angles accumulate, so the list is ascending. A sum that reaches 360 is dropped
                // and ends the loop.
                angle += _targetList[index-1].angleZ;
                if (angle >= 360)
                {
                    breakFlag = false;
                    break;
                }
                Target t = new Target(angle);
                _targetList.Add(t);

                float angleRest = 360 - t.angleZ;
                index++;
                if (index < 3)
                {
                    continue;
                }
                // A remaining gap wider than angleZMax needs more targets. A gap narrower than
                // angleZMin ends the list.
                if (angleRest > angleZMax)
                {
                    continue;
                }
                if (angleRest < angleZMin)
                {
                    breakFlag = false;
                    break;
                }

                // The odds fall once the count passes _targetCount. With n = 6 and 0.2: index 4
                // gives about 60%, and index 7 gives -0.4, about 30%.
                breakFlag = (_targetCount - index - 1) * sideCountConvergent + UnityEngine.Random.Range(-1f, 1f) > 0;
            }

            if (_sideList.Count == 0)
            {
                CreateTargets();
            }
            else
            {
                TransformToTargets();
            }
        }

        private void Init()
        {
            _Instance = this;
            _sideList = new List<Side>();
            _tempSideList = new List<Side>();

            RenderManager.ThemeChange += ThemeChangeHandler;
            GameManager.GameStatusChange += GameStatusHandler;
        }

        /// <summary>
        /// Sends each flagged side to a copy of the next unflagged side's target, pushed one unit
        /// further out, or to 360 if no side follows. For example, with sides at 0, 60, 120 and 180
        /// and the side at 120 flagged, that side heads to 180.
        /// </summary>
        private void RefreshDeletedSides()
        {
            int j = 0;
            for (int i = 0; i < _sideList.Count; i++)
            {
                Side s = _sideList[i];
                if (s.deleteFlag)
                {
                    j = i + 1;
                    while (j + 1 <= _sideList.Count && _sideList[j].deleteFlag)
                    {
                        j++;
                    }
                    Target t = null;
                    if (j > _sideList.Count - 1)
                    {
                        t = new Target(360);
                    }
                    else
                    {
                        t = new Target(_sideList[j].currTarget);
                    }
                    s.trans.name = "del" + s.trans.name;
                    t.distanceXY = t.distanceXY + 1;
                    s.currTarget = t;
                    TransformSide(s.trans, t);
                }
            }
        }

        private void StayCallback(WSimpleBundle bundle)
        {
            // When the background is inactive, the reshape is skipped and no further timer is
            // scheduled from here.
            if (_activeFlag)
            {
                GenerateTargets();
            }
        }

        private void ThemeChangeHandler(GameManager.ThemeEnum theme)
        {
            switch(theme){
                case GameManager.ThemeEnum.Immersion:
                    GenerateTargets();
                    break;
            }
        }

        private void TransformFinish(WSimpleBundle bundle)
        {
            for (int i = 0; i < _sideList.Count; i++)
            {
                _sideList[i].lastTarget = _sideList[i].currTarget;
                if (_sideList[i].deleteFlag)
                {
                    KPool.Despawn(_sideList[i].trans);
                    _sideList[i] = null;
                    _sideList.RemoveAt(i);
                    // Steps back so the element that shifted into slot i is not skipped.
                    i--;
                }
            }
            _transformFlag = false;

            if (_activeFlag&&GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming)
            {
                WTimerManager.AddTimer(UnityEngine.Random.Range(stayDurationL, stayDurationH) - 1, StayCallback, this);
            }
        }

        private void TransformSide(Side side, int index)
        {
            TransformSide(side.trans, side.currTarget);
            side.trans.name = index.ToString();
        }

        private void TransformSide(Transform trans, Target target)
        {
            trans.DOKill(false);
            // Recovers the angle from Euler(0, 0, -angle); for example, a z of 300 gives -300 +
            // 360 = 60.
            float angle1 = -trans.localEulerAngles.z;
            if (angle1 < 0)
            {
                angle1 = angle1 + 360;
            }
            float angle2 = target.angleZ - angle1;
            if (angle2 < 0)
            {
                Debug.LogError("角度计算有错误");
            }
            trans.DOLocalRotate(new Vector3(0, 0, -angle2), transformDuration, RotateMode.LocalAxisAdd);
            // Large turns pass through a midpoint on the arc, so the piece travels around the
            // ring. For example, turning from 10 to 130 is 120, which is more than 65, so the
            // piece passes 70.
            if (angle2 > angleZMax * 0.5f)
            {
                Sequence sq = DOTween.Sequence();
                float aveAngle = angle1 + angle2 * 0.5f;
                Vector3 move = CalPos(aveAngle, target.distanceXY);

                sq.Append(trans.DOLocalMove(move, transformDuration * 0.5f).SetEase(Ease.Linear));
                sq.Append(trans.DOLocalMove(CalPos(target.angleZ, target.distanceXY), transformDuration * 0.5f).SetEase(Ease.Linear));
                sq.SetEase(Ease.InOutQuad);
            }
            else
            {
                trans.DOLocalMove(CalPos(target.angleZ, target.distanceXY), transformDuration).SetEase(Ease.InOutQuad);
            }
        }


        /// <summary>
        /// Walks targets and sides together in ascending order, so reused sides only rotate
        /// forward. For example, with sides at 0, 90, 180 and 270 and targets 0, 70, 150, 220 and
        /// 300: the target at 70 spawns a new side from 0, and 150, 220 and 300 reuse the sides at
        /// 90, 180 and 270.
        /// </summary>
        private void TransformToTargets()
        {
            int sideIndex = 1;
            bool sideFull = false;

            for (int i = 1; i < _targetList.Count; i++)
            {
                if (!sideFull)
                {
                    if (_targetList[i].angleZ < _sideList[sideIndex].lastTarget.angleZ)
                    {
                        CreateSideByLast(i, sideIndex - 1);
                        continue;
                    }
                    while (sideIndex < _sideList.Count - 1)
                    {
                        if (_targetList[i].angleZ >= _sideList[sideIndex + 1].lastTarget.angleZ)
                        {

                            _sideList[sideIndex].deleteFlag = true;
                            sideFull = CheckSideIndex(ref sideIndex);
                        }
                        else
                        {
                            break;
                        }
                    }

                    Side s = _sideList[sideIndex];

                    if (s.lastTarget.angleZ <= _targetList[i].angleZ)
                    {
                        s.currTarget = _targetList[i];
                        TransformSide(s, i);
                        sideFull = CheckSideIndex(ref sideIndex);

                    }


                }
                else
                {
                    // Every existing side is already used, so the remaining targets spawn from the
                    // last side's resting place.
                    CreateSideByLast(i, sideIndex);
                }
            }
            if (!sideFull)
            {
                for (; sideIndex < _sideList.Count; sideIndex++)
                {
                    _sideList[sideIndex].deleteFlag = true;
                }
            }
            _sideList.AddRange(_tempSideList);
            // Sorting first lets each flagged side find its next survivor by list order.
            _sideList.Sort(new SideSorter());
            _tempSideList = new List<Side>();
            RefreshDeletedSides();

            // Waits one second past the tween length, so the tweens have ended before the
            // despawns.
            WTimerManager.AddTimer(transformDuration + 1, TransformFinish, this);
        }

        public override void Start()
        {
            base.Start();
            Init();
        }
        #endregion
    }
}
