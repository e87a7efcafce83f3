using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Weltavex
{
    /// <summary>
    /// Flight music, the music screen's preview and the UI sound effects. Tracks come in rows of
    /// two (CFGArr), each row opened by a theme; a flight plays one enabled track of the open rows.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public enum MusicEnum
        {
            Void1,
            Void2,
            Hope1,
            Hope2,
            EX1,
            EX2,
            Immersion1,
            Immersion2
        }

        /// <summary>
        /// One row of the music screen: two tracks, opened by unlockedTheme.
        /// </summary>
        [Serializable]
        public class MusicCFG
        {
            public GameManager.ThemeEnum unlockedTheme;
            public MusicEnum[] musicArr;
        }

        /// <summary>
        /// One track. enable is whether flights may pick it, remembered per track.
        /// </summary>
        [Serializable]
        public class Music
        {
            public string name;
            public MusicEnum musicEnum;
            public AudioClip clip;
            public Sprite normalIcon;
            public Sprite playIcon;
            [NonSerialized]
            public bool enable = true;

            public void SetEnable(bool value)
            {
                enable = value;
                PlayerPrefs.SetInt("MusicEnable" + musicEnum, value ? 1 : 0);
            }
        }

        // class properties //
        public static AudioManager Instance;
        // Beats of the track the current flight plays.
        public static MusicData MusicData;
        public static Action<MusicEnum> MusicChange;

        // insepctors //
        public MusicCFG[] CFGArr;
        public Music[] musicArr;
        public AudioClip widgetClip;
        public AudioClip buttonOnClip;
        public AudioClip buttonOffClip;
        public AudioClip getPieceClip;
        public AudioClip startClip;

        // class variables //
        AudioSource _musicSource;
        AudioSource _uiMusicSource;
        AudioSource _effectSource;
        Tween _musicFadeTween;

        // class functions //
        public static Music GetMusic(MusicEnum musicEnum)
        {
            for (int i = 0; i < Instance.musicArr.Length; i++)
            {
                if (Instance.musicArr[i].musicEnum == musicEnum)
                {
                    return Instance.musicArr[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Starts the flight's music, looping: a random enabled track of a row whose theme is
        /// unlocked (every row once Zen is unlocked); Immersion flights take the Immersion row
        /// and other flights leave it out. Before any theme is unlocked the first row plays.
        /// Runs before the status becomes Gaming, since CollisionSpawner.Init reads MusicData.
        /// </summary>
        public static void PlayFlightMusic(GameManager.GameTypeEnum type)
        {
            List<Music> list = new List<Music>();
            for (int i = 0; i < Instance.CFGArr.Length; i++)
            {
                MusicCFG cfg = Instance.CFGArr[i];
                bool immersionRow = cfg.unlockedTheme == GameManager.ThemeEnum.Immersion;
                bool rowFlag;
                if (type == GameManager.GameTypeEnum.Immersion)
                {
                    rowFlag = immersionRow;
                }
                else
                {
                    rowFlag = !immersionRow && (cfg.unlockedTheme <= PiecesManager.LastUnlockedTheme || GameManager.ZenUnlockFlag);
                }
                for (int j = 0; j < cfg.musicArr.Length; j++)
                {
                    Music music = GetMusic(cfg.musicArr[j]);
                    if (rowFlag && music.enable)
                    {
                        list.Add(music);
                    }
                }
            }
            if (list.Count == 0)
            {
                for (int j = 0; j < Instance.CFGArr[0].musicArr.Length; j++)
                {
                    list.Add(GetMusic(Instance.CFGArr[0].musicArr[j]));
                }
            }
            Instance.PlayMusic(list[UnityEngine.Random.Range(0, list.Count)]);
        }

        /// <summary>
        /// The music screen's preview of a track, looping until StopMusicInUI.
        /// </summary>
        public static void PlayMusicInUI(MusicEnum musicEnum)
        {
            Instance._uiMusicSource.clip = GetMusic(musicEnum).clip;
            Instance._uiMusicSource.loop = true;
            Instance._uiMusicSource.Play();
        }

        public static void StopMusicInUI()
        {
            Instance._uiMusicSource.Stop();
        }

        public static void PlayWidget()
        {
            Instance.PlayEffect(Instance.widgetClip);
        }

        /// <summary>
        /// A toggle or button sound; on is the state it turns to.
        /// </summary>
        public static void PlayButtonTurn(bool on)
        {
            Instance.PlayEffect(on ? Instance.buttonOnClip : Instance.buttonOffClip);
        }

        public static void PlayGetPiece()
        {
            Instance.PlayEffect(Instance.getPieceClip);
        }

        public static void PlayStart()
        {
            Instance.PlayEffect(Instance.startClip);
        }

        void PlayMusic(Music music)
        {
            if (_musicFadeTween != null)
            {
                _musicFadeTween.Kill();
            }
            _musicSource.clip = music.clip;
            _musicSource.loop = true;
            _musicSource.volume = 1f;
            _musicSource.Play();

            MusicData = JsonUtility.FromJson<MusicData>(Resources.Load<TextAsset>("Music/" + music.musicEnum).text);
            if (MusicChange != null) MusicChange(music.musicEnum);
            GameWidget.Instance.ShowMusic(music);
        }

        void PlayEffect(AudioClip clip)
        {
            // Placeholder scenes may leave a sound unset.
            if (clip != null)
            {
                _effectSource.PlayOneShot(clip);
            }
        }

        /// <summary>
        /// The flight's music fades out as the flight ends and stops back at the menu.
        /// </summary>
        void GameStatusChangeHandler(GameManager.GameStatusEnum status)
        {
            switch (status)
            {
                case GameManager.GameStatusEnum.Ending:
                    _musicFadeTween = DOTween.To(() => _musicSource.volume, x => _musicSource.volume = x, 0f, GameManager.Instance.endDuration);
                    break;
                case GameManager.GameStatusEnum.Idle:
                    _musicSource.Stop();
                    break;
            }
        }

        // inherited functions //
        void Awake()
        {
            Instance = this;
            GameManager.GameStatusChange += GameStatusChangeHandler;
            _musicSource = gameObject.AddComponent<AudioSource>();
            _uiMusicSource = gameObject.AddComponent<AudioSource>();
            _effectSource = gameObject.AddComponent<AudioSource>();
            for (int i = 0; i < musicArr.Length; i++)
            {
                musicArr[i].enable = PlayerPrefs.GetInt("MusicEnable" + musicArr[i].musicEnum, 1) == 1;
            }
        }
    }
}
