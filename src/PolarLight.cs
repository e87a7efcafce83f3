/*
 * Drives an aurora-style particle light while the game is in Gaming status under the Immersion
 * theme. Play, called from the status handler, seeds the state and starts three self-rescheduling
 * timer chains: Move turns and shifts the light, ChangeStartSize tweens a size factor, and
 * ChangeColor decides whether the light shows and tweens three colors and their values. The tweens
 * only write private fields. Update copies those fields into the particle main module and the
 * material each frame, and slowly raises the appearance probability. Instances register in a
 * static list so each can find one other light and, when checkOther is set, turn away from it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Weltavex
{
    //赛博极光
    public class PolarLight : MonoBehaviour
    {
        /// <summary>
        /// Lower bound for the top color value drawn in ChangeColor; topColorValueH is the upper
        /// bound.
        /// </summary>
        public float colorValueL;
        /// <summary>
        /// Appearance probability that Play resets to at the start of each round.
        /// </summary>
        public float appearProbobilityL;
        /// <summary>
        /// Seconds after Play before Update starts raising the appearance probability.
        /// </summary>
        public float appearAccDelay;
        public ParticleSystem particle;
        public ParticleSystem smallStar; 
        public ParticleSystem bigStar;

        /// <summary>
        /// Set per prefab; only when true does Move pick a turn direction away from the other
        /// light.
        /// </summary>
        public bool checkOther;
        /// <summary>
        /// Shared by every instance and not cleared by this class, so it can outlive a scene.
        /// </summary>
        static List<PolarLight> _LightList = new List<PolarLight>();
        private ParticleSystem.MainModule _main;
        /// <summary>
        /// Tweened by ChangeStartSize and read by Update to scale startSizeY.
        /// </summary>
        private float _startSizeFactor;
        private Color _topColor;
        private Color _middleColor;
        private Color _bottomColor;
        private float _topValue;
        private float _middleValue;
        private float _bottomValue;
        /// <summary>
        /// Chance, checked on each ChangeColor call, that the light shows; it ramps from
        /// appearProbobilityL toward appearProbobilityH.
        /// </summary>
        private float _currAppearProbobility;
        private Material _material;
        /// <summary>
        /// Time.time at Play, used with appearAccDelay to delay the ramp.
        /// </summary>
        private float _startTS;

        [Header("变化速度：时间越短，变化越快")]
        public float moveDurationL = 0.3f;
        public float moveDurationH = 1f;
        public float sizeDurationL = 1f;
        public float sizeDurationH = 10f;
        public float colorDurationL = 7f;
        public float colorDurationH = 20f;

        [Header("方向：靠预制体的z正负判断")]
        public float moveZStanDis = 3f;//标准差，高斯分布

        [Header("静止概率")]
        public float stayProbobility = 0.3f;

        [Header("流速比：速度比")]
        public float baseRateL = 8f;
        public float baseRateH = 32f;

        [Header("大小")]
        public Vector3 baseStartSize = new Vector3(15, 3, 0);
        public float startSizeStanDis = 1f;

        [Header("其他颜色值")]
        public float topColorValueH = 0.3f;
        public float colorValueDiffH = 0.2f;//3个颜色值差值

        [Header("左右范围，靠预制体的z正负判断")]
        public float rotRange = 90;
        [Header("出现概率")]
        public float appearProbobilityH = 0.8f;
        public float appearProbobilityAcc = 0.01f;

        [Header("3个颜色值饱和度范围")]
        public float colorSL = 0.5f;
        public float colorSH = 1f;
        [Header("3个颜色值亮度范围")]
        public float colorVL = 0.5f;
        public float colorVH = 1f;

        [Header("几何做高度矫正")]
        public float startZ = 40;//起始点和控制的z做矫正

        [Header("几何和平面的夹角的限定")]
        public float minPlaneAngle = 30;

        [Header("X范围，用来设置子物体x")]
        public float xL = 5f;
        public float xH = 8f;

        private static int _TopValueHash;
        private static int _MiddleValueHash;
        private static int _BottomValueHash;
        private static int _TopColorHash;
        private static int _MiddleColorHash;
        private static int _BottomColorHash;

        /// <summary>
        /// Found lazily by CheckTheOther and kept until that object is destroyed.
        /// </summary>
        private PolarLight _theOther;
        /// <summary>
        /// Handles kept so the Ending case can cancel the pending step of each chain.
        /// </summary>
        private WTimerManager.Timer _moveTimer;
        private WTimerManager.Timer _sizeTimer;
        private WTimerManager.Timer _colorTimer;
        
        private void GameStatusHandler(GameManager.GameStatusEnum status)
        {
            switch (status)
            {
                case GameManager.GameStatusEnum.Init:
                    break;
                case GameManager.GameStatusEnum.Idle:
                    break;
                // Play checks the theme itself, so entering Gaming under another theme starts
                // nothing.
                case GameManager.GameStatusEnum.Gaming:
                    Play();
                    break;
                case GameManager.GameStatusEnum.Ending:
                    ParticleStop();
                    // The pending steps go with the flight; Play starts new chains in the next one.
                    WTimerManager.RemoveTimer(ref _moveTimer);
                    WTimerManager.RemoveTimer(ref _sizeTimer);
                    WTimerManager.RemoveTimer(ref _colorTimer);
                    break;
            }
        }
        

        private void Start()
        {
            // The handler is what starts Play, so lights react only to status changes after Start
            // runs.
            GameManager.GameStatusChange += GameStatusHandler;
            _main = particle.main;
            // Reading Renderer.material gives this renderer its own material instance, so the
            // SetFloat and SetColor calls in Update affect only this light.
            _material = particle.GetComponent<Renderer>().material;
            // The IDs are static; every instance writes the same values here.
            _TopColorHash = Shader.PropertyToID("_TopColor");
            _TopValueHash = Shader.PropertyToID("_TopValue");
            _BottomColorHash = Shader.PropertyToID("_BottomColor");
            _BottomValueHash = Shader.PropertyToID("_BottomValue");
            _MiddleColorHash = Shader.PropertyToID("_MiddleColor");
            _MiddleValueHash = Shader.PropertyToID("_MiddleValue");

            if (_LightList.Contains(this) == false) //只添加一次
            {
                _LightList.Add(this);
            }
        }

        private void Update()
        {
            // Outside Gaming with Immersion nothing is applied, and the tweened fields keep
            // changing unseen. For the size, a factor of 1.2 with baseStartSize.y 3 gives a
            // startSizeY range of 3.6 to 7.2.
            if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming&& RenderManager.CurrTheme == GameManager.ThemeEnum.Immersion)
            {
                //运动自身
                if (PlaneController.Instance != null)
                {
                    // startRotation is in radians, so the negated plane roll is converted from
                    // degrees.
                    _main.startRotationX = -PlaneController.Instance.transform.eulerAngles.z * Mathf.Deg2Rad;
                }

                //改变尺寸
                _main.startSizeY = new ParticleSystem.MinMaxCurve(baseStartSize.y * _startSizeFactor, baseStartSize.y * _startSizeFactor * 2f);
                // The tweens only change the fields, so they are pushed to the material every
                // frame to take effect.
                _material.SetFloat(_TopValueHash, _topValue);
                _material.SetFloat(_MiddleValueHash, _middleValue);
                _material.SetFloat(_BottomValueHash, _bottomValue);
                _material.SetColor(_TopColorHash, _topColor);
                _material.SetColor(_MiddleColorHash, _middleColor);
                _material.SetColor(_BottomColorHash, _bottomColor);

                // Example: from 0.2 rising by 0.01 per second, reaching 0.8 takes 60 seconds. The
                // last step can overshoot appearProbobilityH slightly, because the check comes
                // before the add.
                if (_currAppearProbobility < appearProbobilityH && Time.time > _startTS + appearAccDelay)
                {
                    _currAppearProbobility += appearProbobilityAcc * Time.deltaTime;
                }               
            }            
        }

        private void Play()
        {
            // Outside Immersion no state is reset and no chains start.
            if (RenderManager.CurrTheme == GameManager.ThemeEnum.Immersion)
            {
                _currAppearProbobility = appearProbobilityL;
                _startSizeFactor = 1; //标准大小
                _startTS = Time.time; //倒计时开始
                // PlaneController.Instance must exist here; unlike Update, Play does not check for
                // null.
                ChangeRate(particle.emission, PlaneController.Instance.gameZSpeed);
                // Null bundles start each chain; every step then reschedules itself with its own
                // random duration.
                Move(null);
                ChangeStartSize(null);
                ChangeColor(null);
            }
        }
        
        //流速改变
        void ChangeRate(ParticleSystem.EmissionModule emission, float planeSpeed)
        {
            // Example: with rates 8 and 32 and a speed of 16, emission is 0.5 to 2 particles per
            // unit of distance.
            emission.rateOverDistance = new ParticleSystem.MinMaxCurve(baseRateL / planeSpeed, baseRateH / planeSpeed);
        }

        //方向速度改变
        private void Move(WSimpleBundle bundle)
        {
            // The same duration drives the tweens and the next timer, so the next Move fires as
            // this motion ends.
            float duration = UnityEngine.Random.Range(moveDurationL, moveDurationH);
            // A stopped light skips the motion but still reschedules while Gaming.
            if (particle.isPlaying) //个体保证播放和轨迹变化同步
            {                
                // True when the roll exceeds stayProbobility, so with 0.3 about 70% of calls start
                // a new motion and the rest keep the current pose.
                bool stay = UnityEngine.Random.Range(0f, 1f) > stayProbobility;

                if (stay)
                {
                    CheckTheOther();
                    // DeltaAngle is signed in -180..180, so the absolute value lies in 0..180.
                    float angle = Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.z, PlaneController.Instance.transform.eulerAngles.z));//与平面的夹角

                    #region 朝另一侧不会撞光的方向                    
                    //初始方向
                    Vector3 targetRot = Vector3.forward * UnityEngine.Random.Range(-rotRange, rotRange);
                    // Once a side is chosen to avoid the other light, the plane-angle clamp below
                    // is skipped.
                    bool checkOver = false;

                    // A lone light has no other to keep clear of.
                    if (checkOther && _theOther != null && _theOther.particle.isPlaying) //手动设置需要的
                    {
                        // Example: if the other light is 40 degrees ahead with rotRange 90, this
                        // light turns by a negative amount; outside ±rotRange the random turn
                        // stays.
                        float relativeAngle = Mathf.DeltaAngle(transform.eulerAngles.z, _theOther.transform.eulerAngles.z);
                        //解决与另一侧夹角限制问题
                        if (relativeAngle >= 0 && relativeAngle < rotRange) //另一个方向为正 ，自身往负方向运动
                        {
                            targetRot = Vector3.forward * UnityEngine.Random.Range(-rotRange, 0);//负方向，区间均匀分布
                            checkOver = true;
                        }
                        else if (relativeAngle < 0 && relativeAngle > -rotRange) //另一个方向为负 ，自身往正方向运动
                        {
                            targetRot =  Vector3.forward * UnityEngine.Random.Range(0, rotRange);//正方向，区间均匀分布
                            checkOver = true;                                                                
                        }
                    }
                    #endregion

                    #region 和平面夹角限制
                    // With minPlaneAngle 30 this applies when the angle is between 60 and 120
                    // degrees. The turn is then forced to at least 30 degrees either way.
                    if (Mathf.Abs(angle -90)<minPlaneAngle && !checkOver)
                    {
                        if (targetRot.z>0) //正方向
                        {
                            // Example: a drawn turn of 10 becomes 30; a turn of 0 takes the other
                            // branch and becomes -30.
                            targetRot.z = Mathf.Clamp(targetRot.z, minPlaneAngle, rotRange);
                        }
                        else //负方向
                        {
                            targetRot.z = Mathf.Clamp(targetRot.z, -rotRange, -minPlaneAngle);
                        }
                    }
                    #endregion

                    // LocalAxisAdd adds targetRot to the current local rotation, so it is a
                    // relative turn and successive turns build on each other.
                    transform.DOLocalRotate(targetRot, duration, RotateMode.LocalAxisAdd);
                    transform.DOLocalMoveZ(KUtils.NormalDistribution(0, moveZStanDis)+ startZ, duration); //DOLocalMove会超出主角视野；此情况某些角度，在长度时会撞光  
                    // Assumes the light has at least one child; its local x is tweened to a value
                    // in xL..xH.
                    transform.GetChild(0).DOLocalMoveX( UnityEngine.Random.Range(xL,xH),duration);
                }
            }

            if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming)
            {
                // Stored so the Ending case can remove it; outside Gaming the chain stops here.
                _moveTimer = WTimerManager.AddTimer(duration, Move, this);
            }
        }

        //大小改变
        void ChangeStartSize(WSimpleBundle bundle)
        {
            float duration = UnityEngine.Random.Range(sizeDurationL, sizeDurationH);
            // Example: a drawn 2.1 becomes 1.5 and 0.4 becomes 0.75.
            float sizeFactor = Mathf.Clamp(KUtils.NormalDistribution(1, startSizeStanDis), 0.75f, 3 / 2f);
            // Tweens from the current factor, so sizes drift rather than jump.
            DOTween.To(() => _startSizeFactor, x => _startSizeFactor = x, sizeFactor, duration);
            if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming)
            {
                _sizeTimer = WTimerManager.AddTimer(duration, ChangeStartSize, this);
            }
        }

        //颜色改变
        void ChangeColor(WSimpleBundle bundle)
        {
            if (RenderManager.CurrTheme == GameManager.ThemeEnum.Immersion)
            {
                float duration = UnityEngine.Random.Range(colorDurationL, colorDurationH);
                // A higher ramped probability makes the light show more often.
                if (UnityEngine.Random.Range(0f, 1f) < _currAppearProbobility)
                {
                    ParticlePlay();
                    // Example: current 0.4 with appearProbobilityH 0.8 gives 0.5, so each step
                    // below adds at most 0.1 when colorValueDiffH is 0.2.
                    float probobilityFactor = _currAppearProbobility / appearProbobilityH; //将出现概率映射到0-1的系数，
                    DOTween.To(() => _topColor, x => _topColor = x, GetLightColor(), duration);
                    DOTween.To(() => _middleColor, x => _middleColor = x, GetLightColor(), duration);
                    DOTween.To(() => _bottomColor, x => _bottomColor = x, GetLightColor(), duration);
                    float nextTopValue = UnityEngine.Random.Range(colorValueL, topColorValueH);
                    DOTween.To(() => _topValue, x => _topValue = x, nextTopValue, duration);
                    // Each step adds a non-negative amount, so the values always keep the order
                    // top ≤ middle ≤ bottom.
                    float nextMiddleValue = nextTopValue + UnityEngine.Random.Range(0, colorValueDiffH) * probobilityFactor; //随着出现概率的增加，层级越分明
                    DOTween.To(() => _middleValue, x => _middleValue = x, nextMiddleValue, duration);
                    float nextBottomValue = nextMiddleValue + UnityEngine.Random.Range(0, colorValueDiffH) * probobilityFactor;
                    DOTween.To(() => _bottomValue, x => _bottomValue = x, nextBottomValue, duration);                 
                }
                else
                {
                    // The chain still reschedules while Gaming, so a hidden light can show again
                    // on a later call.
                    ParticleStop();
                }
                if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming)
                {
                    _colorTimer = WTimerManager.AddTimer(duration, ChangeColor, this);
                }          
            }
            else //Immersion外的主题，停止粒子的发射和播放
            {
                // No timer is added on this path, so the color chain ends until Play runs again.
                ParticleStop();
            }
        }

        Color GetLightColor()
        {
            // Only the hue of this color is kept; saturation and brightness are drawn again from
            // their ranges.
            Color currColor = RenderManager.GetNewColorFromAll();
            Vector3 currHSV = KUtils.RGBToHSV(currColor);
            return Color.HSVToRGB(currHSV.x, UnityEngine.Random.Range(colorSL, colorSH), UnityEngine.Random.Range(colorVL, colorVH));//饱和度和亮度还有变化
        }

        //检查另外一个光源是谁
        private void CheckTheOther()
        {
            if (_theOther == null)
            {
                // The first other live entry in the list is taken and kept until it is destroyed;
                // lights of a scene that is gone stay in the list but are skipped.
                for (int i = 0; i < _LightList.Count; i++)
                {
                    // Unity's overloaded equality makes destroyed lights compare equal to null.
                    if (_LightList[i] != this && _LightList[i] != null)
                    {
                        _theOther = _LightList[i];
                        break;
                    }
                }
            }
        }

        private void ParticlePlay()
        {
            // The aurora and both star systems always start and stop together.
            particle.Play();
            bigStar.Play();
            smallStar.Play();
        }

        private void ParticleStop()
        {
            particle.Stop();
            bigStar.Stop();
            smallStar.Stop();
        }
    }
}
