using System;
using System.Collections.Generic;
using UnityEngine;

namespace Weltavex
{
    /// <summary>
    /// Holds the obstacle levels set in the inspector. A level is unlocked once the player's best
    /// score reaches its unlockScore; each group of obstacles plays one random unlocked level.
    /// </summary>
    public class CollisionContainer : MonoBehaviour
    {
        [Serializable]
        public class Level
        {
            // 解锁所需分数
            public int unlockScore;
            // 生成间距范围
            public float spawnDistanceL = 40f;
            public float spawnDistanceH = 80f;
            // 同组物体旋转方向一致
            public bool rotateSameFlag;
            public PlaneCollision[] normalArr;
            public PlaneCollision[] difficultArr;
            // 每组最后一个物体
            public PlaneCollision[] lastArr;
        }

        // class properties //
        public static CollisionContainer Instance;
        public static Level CurrLevel;

        // insepctors //
        public Level[] levelArr;

        // class variables //
        List<Level> _levelList = new List<Level>();

        /// <summary>
        /// Distance flown before the next obstacle, between the current level's two limits.
        /// </summary>
        public static float GetSpawnDistance()
        {
            return UnityEngine.Random.Range(CurrLevel.spawnDistanceL, CurrLevel.spawnDistanceH);
        }

        /// <summary>
        /// Rebuilds the list of levels the scores have unlocked. The running score counts as well,
        /// since LevelInit calls this mid-flight once the score passes the highest. The first level
        /// is always available.
        /// </summary>
        public void RefreshLevelList()
        {
            float bestScore = GameManager.Score > GameManager.HighestScore ? GameManager.Score : GameManager.HighestScore;
            _levelList.Clear();
            for (int i = 0; i < levelArr.Length; i++)
            {
                if (levelArr[i].unlockScore <= bestScore)
                {
                    _levelList.Add(levelArr[i]);
                }
            }
            if (_levelList.Count == 0)
            {
                _levelList.Add(levelArr[0]);
            }
        }

        /// <summary>
        /// Picks the level for the next group at random among the unlocked ones.
        /// </summary>
        public void RefreshLevel()
        {
            CurrLevel = _levelList[UnityEngine.Random.Range(0, _levelList.Count)];
        }

        /// <summary>
        /// A random obstacle prefab of the current level; a level without difficult ones gives a
        /// normal one instead. Null when the level has none.
        /// </summary>
        public PlaneCollision GetCollision(bool difficult)
        {
            if (difficult && !IsEmpty(CurrLevel.difficultArr))
            {
                return RandomOf(CurrLevel.difficultArr);
            }
            return RandomOf(CurrLevel.normalArr);
        }

        /// <summary>
        /// The prefab that closes a group: one of the level's last obstacles, or, for a level
        /// without them, what GetCollision gives.
        /// </summary>
        public PlaneCollision GetLast(bool difficult)
        {
            if (!IsEmpty(CurrLevel.lastArr))
            {
                return RandomOf(CurrLevel.lastArr);
            }
            return GetCollision(difficult);
        }

        static bool IsEmpty(PlaneCollision[] arr)
        {
            return arr == null || arr.Length == 0;
        }

        static PlaneCollision RandomOf(PlaneCollision[] arr)
        {
            if (IsEmpty(arr))
            {
                return null;
            }
            return arr[UnityEngine.Random.Range(0, arr.Length)];
        }

        // inherited functions //
        void Awake()
        {
            Instance = this;
        }
    }
}
