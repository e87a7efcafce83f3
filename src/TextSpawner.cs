/*
 * Spawns pooled FlowText objects along the z axis, fills them with piece text chosen by game type,
 * and despawns the ones the plane has passed. On the first frame Update places one uninitialised
 * text at z -100. After that, during Gaming and every 30 frames, it despawns passed texts and, in
 * About mode, spawns the next about piece ahead; other modes spawn through the static SpawnText.
 * Entering Idle clears all texts and saves pieces if any were drawn from the locked or unlocked
 * sets. When the About pieces run out, a timer ends the game.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Weltavex
{
    public class TextSpawner : MonoBehaviour
    {
        /// <summary>
        /// Cached shader property IDs, filled in Start.
        /// </summary>
        public static int DilateHash;

        public static int UnderlayHash;

        /// <summary>
        /// Set when the spawned locked piece is the last piece key, and cleared when the game
        /// enters Ending.
        /// </summary>
        public static bool GameEndFlag;

        private static TextSpawner _Instance;

        /// <summary>
        /// Records whether a Normal, TouchGuide or Immersion text was initialised since the last
        /// Reset, which decides whether Reset saves.
        /// </summary>
        private static bool _SpawnTextFlag;

        public float spawnZDistanceForAbout = 100f;

        public float aboutEndDelay = 12f;

        public FlowText prefab;

        private float _planeZ;

        /// <summary>
        /// Plane z at the last About spawn. Reset sets it to minus the spacing; with a spacing of
        /// 100 it becomes -100, so the first spawn happens once the plane passes z 0.
        /// </summary>
        private float _aboutSpawnZIndex;

        /// <summary>
        /// Advanced by TextInit rather than by the spawn check.
        /// </summary>
        private int _aboutPieceIndex;

        private WTimerManager.Timer _aboutEndTimer;

        private bool _prespawnFlag;

        private List<FlowText> _spawnList = new List<FlowText>();

        private void DespawnCheck()
        {
            for (int i = 0; i < this._spawnList.Count; i++)
            {
                Transform transform = this._spawnList[i].transform;
                // A text is despawned once the plane is more than 10 units past it. The i-- step
                // keeps the next element from being skipped after the removal.
                if (this._planeZ > transform.position.z + 10f)
                {
                    KPool.Despawn<FlowText>(this._spawnList[i]);
                    this._spawnList.Remove(this._spawnList[i]);
                    i--;
                }
            }
        }

        private void SpawnTextInner(float z, bool init = true)
        {
            // With init false the text is placed without any words; only the first-frame prespawn
            // does this.
            FlowText flowText = KPool.Spawn<FlowText>(this.prefab, new Vector3(0f, 0f, z), Quaternion.identity);
            if (init)
            {
                this.TextInit(flowText);
            }

            this._spawnList.Add(flowText);
        }

        private void AboutTextSpawnCheck()
        {
            // Each time the plane moves the spacing beyond the last spawn point, the next piece is
            // placed the same spacing ahead of the plane.
            if (this._planeZ > this._aboutSpawnZIndex + this.spawnZDistanceForAbout)
            {
                if (this._aboutPieceIndex < PiecesManager.AboutPieceCount)
                {
                    this.SpawnTextInner(this._planeZ + this.spawnZDistanceForAbout);
                    this._aboutSpawnZIndex = this._planeZ;
                }
                else if (this._aboutEndTimer == null)
                {
                    this._aboutEndTimer = WTimerManager.AddTimer(this.aboutEndDelay, this.AboutEndCallback, this, false,
                        1, null);
                }
            }
        }

        private void AboutEndCallback(WSimpleBundle bundle)
        {
            // The achievement is checked against the flag in PiecesManager, not against this
            // class's GameEndFlag.
            if (PiecesManager.GameEndFlag)
            {
                KPlatformNew.CompleteAchievement(KPlatformNew.AchievementEnum.Curtain);
            }

            GameManager.End("About");
        }

        private void GameStatusChangeHandler(GameManager.GameStatusEnum status)
        {
            switch (status)
            {
                case GameManager.GameStatusEnum.Idle:
                    this.Reset();
                    break;

                case GameManager.GameStatusEnum.Ending:
                    TextSpawner.GameEndFlag = false;
                    break;
            }
        }

        private void Reset()
        {
            for (int i = 0; i < this._spawnList.Count; i++)
            {
                KPool.Despawn<FlowText>(this._spawnList[i]);
            }

            // The list is cleared only after every entry has been returned to the pool.
            this._spawnList.Clear();
            this._aboutSpawnZIndex = -this.spawnZDistanceForAbout;
            // Saves only when a locked or unlocked piece was drawn since the last Reset.
            if (TextSpawner._SpawnTextFlag)
            {
                PiecesManager.Save();
            }

            TextSpawner._SpawnTextFlag = false;
            WTimerManager.RemoveTimer(ref this._aboutEndTimer);
            this._aboutPieceIndex = 0;
        }

        private void TextInit(FlowText text)
        {
            GameDataEditor.GDEPieceData gdepieceData = null;
            switch (GameManager.CurrGameType)
            {
                case GameManager.GameTypeEnum.Normal:
                case GameManager.GameTypeEnum.TouchGuide:
                case GameManager.GameTypeEnum.Immersion:
                    TextSpawner._SpawnTextFlag = true;
                    // A locked piece is preferred and an unlocked one is the fallback; GameEndFlag
                    // is only checked in the locked case.
                    gdepieceData = PiecesManager.GetLocked();
                    if (gdepieceData == null)
                    {
                        gdepieceData = PiecesManager.GetUnlocked();
                    }
                    else if (gdepieceData.Key.Equals(PiecesManager.LastPieceKey))
                    {
                        TextSpawner.GameEndFlag = true;
                    }

                    break;

                case GameManager.GameTypeEnum.About:
                    // About pieces are taken in order, one per spawned text.
                    gdepieceData = PiecesManager.GetAbout(this._aboutPieceIndex);
                    this._aboutPieceIndex++;
                    break;

                case GameManager.GameTypeEnum.Zen:
                    gdepieceData = PiecesManager.GetUnlocked();
                    break;
            }

            text.ChangeWords(gdepieceData);
        }

        private void Awake()
        {
            GameManager.GameStatusChange += this.GameStatusChangeHandler;
            TextSpawner._Instance = this;
        }

        private void Start()
        {
            DilateHash = Shader.PropertyToID("_FaceDilate");
            UnderlayHash = Shader.PropertyToID("_UnderlayDilate");
        }

        private void Update()
        {
            if (!this._prespawnFlag)
            {
                // The text placed at z -100 has no words and sits in the despawn list, so the
                // first despawn check during play returns it to the pool.
                this.SpawnTextInner(-100f, false);
                this._prespawnFlag = true;
            }

            if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming)
            {
                this._planeZ = PlaneController.Instance.transform.position.z;
                // Despawning and About spawning run only every 30 frames, not on every frame.
                if (Time.frameCount % 30 == 0)
                {
                    this.DespawnCheck();
                    if (GameManager.CurrGameType == GameManager.GameTypeEnum.About)
                    {
                        this.AboutTextSpawnCheck();
                    }
                }
            }
        }

        /// <summary>
        /// Requires a spawner whose Awake has run, since it goes through the stored instance.
        /// </summary>
        public static void SpawnText(float z)
        {
            TextSpawner._Instance.SpawnTextInner(z, true);
        }
    }
}
