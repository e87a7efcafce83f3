/*
 * Spawns pooled obstacles ahead of the plane in time with the music's beats, and keeps every live
 * obstacle in a static list in spawn order. Game status events drive it: Idle runs Reset and
 * Gaming runs Init, which picks a level, starts a group and pre-spawns along the first beats.
 * While gaming, Update calls SpawnCheck each frame. SpawnCheck turns the plane's Z into music time
 * and spawns an obstacle or a text on a matching beat once enough distance has passed. Obstacles
 * come in groups sized by LevelInit, and the last one in each group rolls whether text follows and
 * then starts the next group.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Weltavex
{
    public class CollisionSpawner : MonoBehaviour
    {
        /// <summary>
        /// Obstacles in spawn order. RefreshCurrCollision walks this list by index, and Reset
        /// returns every entry to the pool and clears it.
        /// </summary>
        public static List<PlaneCollision> spawnList = new List<PlaneCollision>();

        /// <summary>
        /// The obstacle the plane is due to reach next. The first CollisionInit after Init sets it,
        /// and RefreshCurrCollision advances it.
        /// </summary>
        public PlaneCollision currCollision;
        /// <summary>
        /// Low and high ends of the rotation step between neighbouring obstacles, interpolated by
        /// passProgress in SpawnCollision.
        /// </summary>
        public float rotDiffLLimit;
        /// <summary>
        /// Upper end of the range for the opening's offset from the centre line. SpawnCollision
        /// lerps toward it from centerDisLLimit.
        /// </summary>
        public float centerDisHLimit = 5f;
        public float centerDisLLimit = 1f;
        // 生成物体的最近距离
        public float nearestSpawnZ = 150f;
        // 旋转速度
        public float rotateSpeed = 30f;
        // 连续生成的角度差
        public float rotDiffHLimit = 90f;
        // 随机角度
        public float rotRandom = 30f;
        // 与飞机的前置距离
        public float spawnZForward = 100f;
        // 上下屏幕边缘距离
        public float topDownDisHLimit = 1f;
        public float topDownDisLLimit = 3f;
        /// <summary>
        /// Random.Range(int, int) excludes its upper bound, so with 4 and 7 a group has 4 to 6
        /// normal obstacles before the difficult count is added.
        /// </summary>
        public int normalCountL = 4;
        public int normalCountH = 7;
        /// <summary>
        /// Top of the difficult-count lerp in LevelInit, reached only at full game progress.
        /// </summary>
        public int difficultyCount = 3;

        // 第一次默认文字出现概率
        public float defaultTextChance = 0.3f;
        // 文字出现概率递增值
        public float textChanceAcc = 0.1f;
        // 文字出现概率保底值
        public int textGuaranteeCount = 5;

        /// <summary>
        /// After a text spawns, _spawnZIndex is pushed this far ahead of the plane, so the next
        /// spawn waits for textZ plus _spawnDistance.
        /// </summary>
        public float textZ = 100f;
        /// <summary>
        /// Extra spacing added to _spawnZIndex when a group ends without text.
        /// </summary>
        public float intervalZ = 50f;
        /// <summary>
        /// Spawn distance used right after a group whose text roll succeeded, so the text lands on
        /// the next beat past it.
        /// </summary>
        public float textSpawnDistance = 70f;
        public float guideEndDistance = 100f;

        /// <summary>
        /// When true, a successful text roll resets the chance to defaultTextChance instead of 0,
        /// so two texts can follow one another.
        /// </summary>
        public bool textCanSpawnContinuous;

        // 教程关卡
        public KTransform.SimpleTrans[] guideCollisionArr;

        // 困难关卡几率
        public float difficultMax = 0.6f;
        /// <summary>
        /// Lower end of the difficulty chance. RandomDifficult lerps from it to difficultMax by
        /// game progress.
        /// </summary>
        public float difficultMin;

        /// <summary>
        /// Obstacles spawned since Init. It serves as each obstacle's id and as the index into
        /// guideCollisionArr.
        /// </summary>
        int _collisionIndex;
        /// <summary>
        /// Index of the first beat not earlier than _currTime, kept by BeatIndexCheck.
        /// </summary>
        int _currBeatIndex;

        int _currCollsionIndex;
        /// <summary>
        /// Groups ended without text since the last text. It is saved in PlayerPrefs so the
        /// guarantee carries across sessions.
        /// </summary>
        int _currNoGuaranteeCount;
        float _currTextChance;
        /// <summary>
        /// Music time in seconds at the spawn point ahead of the plane, wrapped to the music
        /// length.
        /// </summary>
        float _currTime;
        /// <summary>
        /// Chance in 0 to 1 that an eligible obstacle is drawn as difficult. Init zeroes it, and
        /// RandomDifficult updates it.
        /// </summary>
        public float _difficultIndex;

        /// <summary>
        /// Running total of roll angles. Each obstacle adds a step to it, and it is never wrapped.
        /// </summary>
        float _lastRot;

        float _planeZ;
        float _spawnDistance;
        /// <summary>
        /// Plane Z at the last spawn. The next spawn needs the plane past this plus _spawnDistance.
        /// </summary>
        float _spawnZIndex;
        /// <summary>
        /// Plane Z when Gaming began, so music time counts from the run's start.
        /// </summary>
        float _startPlaneZ;

        MusicData.Beat _tempBeat;
        Transform _tempTrans;

        /// <summary>
        /// Time the plane needs to cover spawnZForward, so a beat is matched for where the obstacle
        /// will stand. Example: 100 units at gameZSpeed 50 gives 2 s.
        /// </summary>
        float _timeForward;

        // 当前难度的物体数量
        int _collisionCount;
        // 当前难度的碰撞体已生成数量
        int _collisionCountIndex;
        // 当前难度关卡旋转速度
        float _collisionRotSpeed;

        /// <summary>
        /// Set by TextSpawnCheck at a group's end. SpawnCheck then spawns text instead of an
        /// obstacle on the next matching beat and clears it.
        /// </summary>
        bool _spawnTextFlag;
        // 当前难度中困难物体的数量
        int _currDifficultCount;

        /// <summary>
        /// Assigned in Start. CurrCollisionIndex reads through it, so it needs Start to have run.
        /// </summary>
        public static CollisionSpawner Instance;

        public static int CurrCollisionIndex
        {
            get { return Instance._currCollsionIndex; }
        }

        public void RefreshCurrCollision()
        {
            _currCollsionIndex++;
            // Once the index passes the list's end, currCollision keeps the last obstacle.
            if (_currCollsionIndex < spawnList.Count)
            {
                currCollision = spawnList[_currCollsionIndex];
            }
        }

        void BeatIndexCheck()
        {
            // Past the last beat the index goes back to 0. Otherwise it moves forward until the
            // beat's time reaches _currTime.
            if (_currTime < AudioManager.MusicData.beatList[AudioManager.MusicData.beatList.Count - 1].time)
                while (AudioManager.MusicData.beatList[_currBeatIndex].time < _currTime)
                {
                    if (_currBeatIndex < AudioManager.MusicData.beatList.Count - 1)
                    {
                        _currBeatIndex++;
                    }
                    else
                    {
                        _currBeatIndex = 0;
                    }
                }
            else
            {
                _currBeatIndex = 0;
            }
        }

        void CollisionInit(PlaneCollision collision)
        {
            collision.id = _collisionIndex;
            if (currCollision == null)
            {
                currCollision = collision;
            }
            // Name format is global index;group index;beat index:beat time, to identify the
            // obstacle.
            collision.name = _collisionIndex + ";" +
                             _collisionCountIndex + ";" +
                             _currBeatIndex + ":" +
                             AudioManager.MusicData.beatList[_currBeatIndex].time;
            spawnList.Add(collision);
            _collisionIndex++;
        }

        void DespawnCheck()
        {
            // Pools every obstacle more than 100 units behind the plane. The i-- keeps the element
            // that shifts into slot i from being skipped.
            for (int i = 0; i < spawnList.Count; i++)
            {
                _tempTrans = spawnList[i].transform;
                if (_planeZ > _tempTrans.position.z + 100f)
                {
                    KPool.Despawn(spawnList[i]);
                    spawnList.Remove(spawnList[i]);
                    i--;
                }
            }
        }

        void DisactiveCheck()
        {
            // Same 100-unit rule as DespawnCheck, but it only turns colliders off and leaves the
            // obstacle listed. Update runs it every 100th frame.
            for (int i = 0; i < spawnList.Count; i++)
            {
                _tempTrans = spawnList[i].transform;
                if (_planeZ > _tempTrans.position.z + 100f)
                {
                    spawnList[i].SetDisactive();
                }
            }
        }

        void GameStatusChangeHandler(GameManager.GameStatusEnum status)
        {
            switch (status)
            {
                case GameManager.GameStatusEnum.Idle:
                    Reset();
                    break;
                case GameManager.GameStatusEnum.Gaming:
                    Init();
                    break;
                default:
                    break;
            }
        }


        void Init()
        {
            // The order matters: LevelInit must run before CurrLevel is read below. Reset must
            // already have set _timeForward for _currTime to be right.
            _startPlaneZ = _planeZ;
            _currBeatIndex = 0;
            _currTime = _timeForward;
            _collisionIndex = 0;
            _currCollsionIndex = 0;
            currCollision = null;
            LevelInit();
            // A negative start lets the first SpawnCheck pass the distance test at once.
            _spawnZIndex = -CollisionContainer.CurrLevel.spawnDistanceH;
            _spawnDistance = CollisionContainer.GetSpawnDistance();
            // 初始困难程度
            _difficultIndex = 0f;
            // About mode gets no pre-spawn, and Update does no spawning in that mode either.
            if (GameManager.CurrGameType != GameManager.GameTypeEnum.About)
            {
                PreSpawn();
            }
        }

        /// <summary>
        ///     根据当前分数决定关卡种类
        /// </summary>
        void LevelInit()
        {
            // Beating the high score recomputes the average score and rebuilds the level list
            // before the level is picked.
            if (GameManager.Score > GameManager.HighestScore)
            {
                GameManager.CalAverageScore(false);
                CollisionContainer.Instance.RefreshLevelList();
            }
            CollisionContainer.Instance.RefreshLevel();
            // Truncated lerp. With difficultyCount 3, progress 0.5 gives 2, but 0.4 gives 1.8 and
            // so 1.
            _currDifficultCount = (int) Mathf.Lerp(1f, difficultyCount, GameManager.Progress);
            // Example at progress 0.5: 4 to 6 normal obstacles plus 2 gives a group of 6 to 8.
            _collisionCount = Random.Range(normalCountL, normalCountH) + _currDifficultCount;
            _collisionCountIndex = 0;
            _collisionRotSpeed = 0;
        }

        /// <summary>
        ///     开局预生成
        /// </summary>
        void PreSpawn()
        {
            // Each beat's time times gameZSpeed gives a distance ahead of the plane. The loop
            // stops at the first beat past spawnZForward minus spawnDistanceL, since SpawnCheck
            // covers everything beyond. A beat spawns only past nearestSpawnZ and at least
            // _spawnDistance beyond the previous one, and each spawn can change _spawnDistance
            // through TextSpawnCheck.
            List<MusicData.Beat> beatList = AudioManager.MusicData.beatList;
            float lastPlaneZ = 0f;
            for (int index = 0; index < beatList.Count; ++index)
            {
                float zPos = beatList[index].time*PlaneController.Instance.gameZSpeed;
                if ( zPos > (spawnZForward - CollisionContainer.CurrLevel.spawnDistanceL) )
                {
                    break;
                }
                if (zPos > nearestSpawnZ &&
                    zPos > _spawnDistance + lastPlaneZ)
                {
                    SpawnCollision(zPos);
                    lastPlaneZ = zPos;
                    _currBeatIndex = index;
                }
            }
        }

        /// <summary>
        ///     是否随机出困难物体
        /// </summary>
        bool RandomDifficult()
        {
            // 过几个物体后开始随机
            if (GameManager.AverageScore > normalCountL)
            {
                // Until the average score exceeds normalCountL, the chance keeps its Init value of
                // 0, so no difficult obstacles appear. Example: min 0, max 0.6, progress 0.5 gives
                // a 0.3 chance.
                _difficultIndex = Mathf.Lerp(difficultMin, difficultMax, GameManager.Progress);
            }
            return Random.Range(0f, 1f) < _difficultIndex;
        }

        void Reset()
        {
            // Computed on Idle, so a Gaming Init depends on an earlier Idle Reset.
            _timeForward = spawnZForward / PlaneController.Instance.gameZSpeed;
            _lastRot = 0f;
            for (int i = 0; i < spawnList.Count; i++)
            {
                KPool.Despawn(spawnList[i]);
            }
            spawnList.Clear();
            _currTime = 0f;
            _spawnTextFlag = false;
            CollisionContainer.Instance.RefreshLevelList();
        }

        /// <summary>
        /// With rotateSameFlag, the group's first obstacle rolls its own speed through SetRot(0)
        /// and records it, and later members reuse it. If that roll gave 0, later members also pass
        /// 0 and each rolls afresh.
        /// </summary>
        void SetCollisionRotate(PlaneCollision collision)
        {
            // 同组物体保持旋转方向一致
            if (CollisionContainer.CurrLevel.rotateSameFlag)
            {
                if (_collisionCountIndex != 0)
                {
                    collision.SetRot(_collisionRotSpeed);
                }
                else
                {
                    _collisionRotSpeed = collision.SetRot(0f);
                }
            }
            else
            {
                collision.SetRot(0f);
            }
        }

        void SpawnCheck()
        {
            // Example: plane 500 units past start at speed 50 is 10 s, plus 2 s ahead gives 12 s.
            // The modulo wraps it for looping music.
            _currTime = (_planeZ - _startPlaneZ) / PlaneController.Instance.gameZSpeed + _timeForward;
            _currTime %= AudioManager.MusicData.length;
            BeatIndexCheck();
            _tempBeat = AudioManager.MusicData.beatList[_currBeatIndex];
            // A beat counts when it is within 0.05 s of _currTime and the plane has covered
            // _spawnDistance since the last spawn.
            if (Mathf.Abs(_tempBeat.time - _currTime) < 0.05f &&
                _planeZ > _spawnZIndex + _spawnDistance)
            {
                
                    if (_spawnTextFlag)
                    {
                        TextSpawner.SpawnText(spawnZForward + _planeZ);
                        _spawnTextFlag = false;
                        // Pushes the next spawn textZ further out to leave room for the text.
                        _spawnZIndex = _planeZ + textZ;
                    }
                    else
                    {
                        SpawnCollision(spawnZForward);
                    }                
                
            }
        }

        /// <summary>
        /// Spacing, roll step, offset and gap size all grow with passProgress, the share of
        /// spawnDistanceH covered since the last spawn, scaled by game progress. Example: 30 of 60
        /// units at progress 0.4 gives 0.5 × 0.4 = 0.2.
        /// </summary>
        void SpawnCollision(float posZ)
        {
            // 跨越距离
            float passFactor = _planeZ - _spawnZIndex;
            // 跨越比例 = 0 ~ 1
            float passProgress = Mathf.Min(1, passFactor / CollisionContainer.CurrLevel.spawnDistanceH);
            passProgress *= GameManager.Progress;

            // 相邻物体旋转差
            float rotDiffLimit = Mathf.Lerp(rotDiffLLimit, rotDiffHLimit, passProgress);
            // 相邻物体旋转值 = 下一个 = 上一个 + 随机旋转差 + 随机数   
            float currRot = Random.Range(_lastRot + rotDiffLimit - rotRandom, _lastRot + rotDiffLimit + rotRandom);
            // Example: rotDiffLimit 18 at passProgress 0.2 and rotRandom 30 give a roll between
            // last − 12 and last + 48.
            _lastRot = currRot;
            // 旋转值 = 随机范围；
            Vector3 posRot = new Vector3(0f, 0f, currRot);

            // 中心点距离
            float maxCenterDis = Mathf.Lerp(centerDisLLimit, centerDisHLimit, passProgress);
            // Both ends start at centerDisLLimit, so the offset range widens only as passProgress
            // grows.
            float currCenterDis = Random.Range(centerDisLLimit, maxCenterDis);
            // 上下屏幕边缘距离
            float topDownDis = Mathf.Lerp(topDownDisLLimit, topDownDisHLimit, passProgress);

            PlaneCollision collision = null;
            bool difficultFlag = false;
            // Only the group's last _currDifficultCount slots may be difficult. Example: a group
            // of 7 with 2 difficult allows indices 5 and 6.
            bool difficultEnable = _collisionCountIndex >= _collisionCount - _currDifficultCount;
            if (difficultEnable && RandomDifficult())
            {
                difficultFlag = true;
            }
            if (_collisionCountIndex == _collisionCount - 1)
            {                
                // The group's final obstacle comes from GetLast instead of GetCollision.
                collision = CollisionContainer.Instance.GetLast(difficultFlag);
            }
            else
            {                
                collision = CollisionContainer.Instance.GetCollision(difficultFlag);
            }

            if (collision != null)
            {
                // Zen mode pools nothing, but spacing, group count and text rolls still advance
                // below.
                if (GameManager.CurrGameType != GameManager.GameTypeEnum.Zen)
                {
                    // posZ is measured from the plane, so the obstacle stands posZ ahead of its
                    // current Z.
                    collision = KPool.Spawn(collision, new Vector3(0, 0, posZ + _planeZ), Quaternion.identity);
                    // The random sign puts the opening on either side, along the obstacle's up
                    // axis after its roll.
                    if (Random.Range(0, 2) == 0)
                        currCenterDis *= -1f;
                    // Rotating the up vector by the roll about Z moves the opening sideways by the
                    // signed distance.
                    Vector3 directionPos = Quaternion.Euler(posRot)*Vector3.up*currCenterDis;
                    // 若开启教程
                    if (GameManager.ShowTouchGuide &&
                        _collisionIndex < guideCollisionArr.Length)
                    {
                        // While the touch guide shows, the first guideCollisionArr entries give
                        // fixed placement and skip the rotation roll.
                        directionPos = guideCollisionArr[_collisionIndex].pos;
                        posRot = guideCollisionArr[_collisionIndex].rot;
                    }
                    else
                    {
                        SetCollisionRotate(collision);
                    }
                    collision.transform.eulerAngles = posRot;
                    collision.transform.position += directionPos;
                    // The last argument is the time until the plane reaches the obstacle's near
                    // face: (posZ − thickness) / speed.
                    collision.Init(Mathf.Abs(currCenterDis), topDownDis * 0.5f, (posZ-collision.thickness) / PlaneController.Instance.gameZSpeed);
                    _spawnZIndex = _planeZ;
                    CollisionInit(collision);
                }
                // Repeated outside the Zen branch so Zen spawns are spaced too.
                _spawnZIndex = _planeZ;
                TextSpawnCheck();
            }
        }

        void TextChanceAdd()
        {
            if (_currNoGuaranteeCount < textGuaranteeCount)
            {
                // Example: default 0.3, step 0.1 and 3 misses give 0.6. From textGuaranteeCount
                // misses on, the chance is 1.
                _currTextChance = defaultTextChance + _currNoGuaranteeCount*textChanceAcc;
            }
            else
            {
                _currTextChance = 1f;
            }
        }

        void TextSpawnCheck()
        {
            // Runs after each spawned obstacle. Only a group's last obstacle rolls for text and
            // starts a new group, and any other only advances the group index.
            if (_collisionCountIndex == _collisionCount - 1)
            {
                _spawnTextFlag = Random.Range(0f, 1f) < _currTextChance;
                // With no Void pieces unlocked, text is forced in Normal/Immersion modes and
                // suppressed in the others.
                if (PiecesManager.UnlockedPieceDic[GameManager.ThemeEnum.Void].Count == 0)
                {
                    // 没有解锁文字时，生成教程文字
                    if (GameManager.CurrGameType == GameManager.GameTypeEnum.Normal ||
                        GameManager.CurrGameType == GameManager.GameTypeEnum.Immersion)
                    {
                        // With no Void pieces unlocked, these modes always show text after a
                        // group, whatever the roll.
                        _spawnTextFlag = true;
                    }

                    else
                    {
                        _spawnTextFlag = false;
                    }
                }
                if (_spawnTextFlag == false)
                {
                    _spawnZIndex += intervalZ;
                    _currNoGuaranteeCount++;
                    TextChanceAdd();
                }
                else
                {
                    _currNoGuaranteeCount = 0;
                    if (textCanSpawnContinuous)
                    {
                        _currTextChance = defaultTextChance;
                    }
                    else
                    {
                        _currTextChance = 0f;
                    }
                }
                // Saved on every group end so the miss count survives restarts.
                PlayerPrefs.SetInt("CurrNoGuaranteeCount", _currNoGuaranteeCount);
                // Starts the next group and resets _collisionCountIndex to 0.
                LevelInit();              
            }
            else
            {
                _collisionCountIndex++;
            }
            if (_spawnTextFlag == true)
            {
                _spawnDistance = textSpawnDistance;
            }
            else
            {
                // 教程关卡之后随机生成
                if (GameManager.ShowTouchGuide &&
                    _collisionCountIndex == guideCollisionArr.Length)
                {
                    // Compares the group index, not _collisionIndex, with the guide length.
                    _spawnDistance = guideEndDistance;
                }
                else
                {
                    _spawnDistance = CollisionContainer.GetSpawnDistance();
                    // While the guide shows, random spacing is floored at 60 units.
                    if (GameManager.ShowTouchGuide &&
                        _spawnDistance < 60f)
                    {
                        _spawnDistance = 60f;
                    }
                }
            }
        }

        void Start()
        {
            Instance = this;
            GameManager.GameStatusChange += GameStatusChangeHandler;
            // Restores the saved miss count and derives the starting text chance from it.
            _currNoGuaranteeCount = PlayerPrefs.GetInt("CurrNoGuaranteeCount", 0);
            TextChanceAdd();
        }

        void Update()
        {
            // Read every frame, even outside Gaming, so Init's _startPlaneZ snapshot is current.
            _planeZ = PlaneController.Instance.transform.position.z;
            if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming &&
                GameManager.CurrGameType != GameManager.GameTypeEnum.About &&
                GameManager.Pause == false &&
                TextSpawner.GameEndFlag == false)
            {
                SpawnCheck();
                if (Time.frameCount % 100 == 0)
                {
                    DisactiveCheck();
                }
            }
        }
    }
}
