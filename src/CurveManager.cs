/*
 * Slowly shifts the curved-world bend at random while the game status is Gaming. Each cycle blends
 * from the previous target bend to a new random one over changeInterval seconds, holds for
 * stayDuration seconds, then picks again. _changeTS marks the start of the current blend. It is
 * reset when the status becomes Idle or Gaming, so each game begins with a fresh blend.
 * ChangeImmediately applies a new bend at once, with no blend.
 */
using System;
using UnityEngine;
using VacuumShaders.CurvedWorld;

namespace Weltavex
{
    public class CurveManager:MonoBehaviour
    {
        public static CurveManager Instance;
        public float changeInterval = 10f;
        public float stayDuration = 10f;
        public float xRange = 1f;
        public float yRange = 2f;
        
        private Vector2 _bendV2;
        private float _changeTS;
        private Vector2 _lastBendV2;

        public  void ChangeImmediately()
        {
            _bendV2 = RandomBend();
            _lastBendV2 = _bendV2;
           CurvedWorld_Controller.get.SetBend(_bendV2);
        }

        private void ChangeBend()
        {
            _lastBendV2 = _bendV2;
            _bendV2 = RandomBend();
            _changeTS = Time.time;
        }

        private void GameStatusChangeHandler(GameManager.GameStatusEnum status)
        {
            switch (status)
            {
                case GameManager.GameStatusEnum.Idle:
                    _changeTS = Time.time;
                    break;
                case GameManager.GameStatusEnum.Gaming:
                    _changeTS = Time.time;
                    break;
            }
        }

        /// <summary>
        /// x comes from [-xRange, xRange] and y from [-yRange, yRange]. The Immersion game type
        /// halves both, so the defaults give x within ±0.5 and y within ±1.
        /// </summary>
        private Vector2 RandomBend()
        {
            Vector2 vec2 = new Vector2(UnityEngine.Random.Range(-xRange , xRange),UnityEngine.Random.Range(-yRange , yRange));
            if(GameManager.CurrGameType == GameManager.GameTypeEnum.Immersion)
            {
                vec2 = vec2 * 0.5f;
            }
            return vec2;
        }
        void Start()
        {
            Instance = this;
            GameManager.GameStatusChange +=  GameStatusChangeHandler;
        }

        // Update is called once per frame
        void Update()
        {
            if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming)
            {
                // With the defaults of 10 and 10: at 5 s the blend is at t = 0.5. From 10 s to 20
                // s nothing is written, so the last blended bend stays. After 20 s, ChangeBend
                // restarts the cycle.
                float deltaTime = Time.time - _changeTS;
                if (deltaTime < changeInterval)
                {
                    Vector2 tmp = Vector2.Lerp(_lastBendV2, _bendV2, deltaTime / changeInterval);
                    CurvedWorld_Controller.get.SetBend(tmp);
                }
                else if (deltaTime > changeInterval + stayDuration)
                {
                    ChangeBend();
                }
            }
        }
    }
}
