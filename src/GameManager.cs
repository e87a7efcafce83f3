using System;
using UnityEngine;

namespace Weltavex
{
    /// <summary>
    /// Holds the game status and the flight's numbers. Setting CurrStatus tells every handler on
    /// GameStatusChange. Starts in Init and turns Idle on its first Update, once every script in
    /// the scene has run Start. Game starts a flight, End ends it and returns to Idle after
    /// endDuration.
    /// </summary>
    [DefaultExecutionOrder(-100)]
    public class GameManager : MonoBehaviour
    {
        public enum GameStatusEnum
        {
            Init,
            Idle,
            Gaming,
            Ending
        }

        public enum GameTypeEnum
        {
            Normal,
            TouchGuide,
            Immersion,
            About,
            Zen
        }

        public enum ThemeEnum
        {
            Null = -1,
            Void,
            Hope,
            Immersion,
            EX
        }

        // class properties //
        public static event Action<GameStatusEnum> GameStatusChange;
        public static event Action<bool> GamePause;
        public static GameManager Instance;
        public static GameTypeEnum CurrGameType;
        public static bool ShowTouchGuide;
        public static int Score;
        // Kilometres flown in the current flight.
        public static float SingleVoyage;

        public static GameStatusEnum CurrStatus
        {
            get { return _CurrStatus; }
            set
            {
                _CurrStatus = value;
                if (GameStatusChange != null) GameStatusChange(value);
            }
        }

        /// <summary>
        /// Stops the clock (timeScale 0) while paused; GamePause tells the game screen.
        /// </summary>
        public static bool Pause
        {
            get { return _Pause; }
            set
            {
                _Pause = value;
                Time.timeScale = value ? 0f : 1f;
                if (GamePause != null) GamePause(value);
            }
        }

        public static int HighestScore { get; private set; }
        public static float AverageScore { get; private set; }

        /// <summary>
        /// 0 at a flight's start, reaching 1 once the score reaches fullProgressScore.
        /// </summary>
        public static float Progress
        {
            get { return Mathf.Clamp01((float)Score / Instance.fullProgressScore); }
        }

        /// <summary>
        /// Kilometres flown in all flights, remembered.
        /// </summary>
        public static float Voyage
        {
            get { return PlayerPrefs.GetFloat("Voyage", 0f); }
            set { PlayerPrefs.SetFloat("Voyage", value); }
        }

        /// <summary>
        /// Remembered. Turning true lets the main screen show the unlock.
        /// </summary>
        public static bool ZenUnlockFlag
        {
            get { return PlayerPrefs.GetInt("ZenUnlockFlag", 0) == 1; }
            set
            {
                if (value && !ZenUnlockFlag)
                {
                    MainWidget.UnlockShowFlag = true;
                }
                PlayerPrefs.SetInt("ZenUnlockFlag", value ? 1 : 0);
            }
        }

        private static GameStatusEnum _CurrStatus;
        private static bool _Pause;

        // insepctors //
        public float startDuration = 1f;
        public float endDuration = 2f;
        public string version = "1.0.0";
        // Score at which Progress reaches 1.
        public int fullProgressScore = 50;

        // class functions //
        /// <summary>
        /// Average score over the recorded flights, counting the current score as one more flight.
        /// With saveFlag the flight is recorded and the best score kept.
        /// </summary>
        public static void CalAverageScore(bool saveFlag)
        {
            int flightCount = PlayerPrefs.GetInt("FlightCount", 0);
            int scoreSum = PlayerPrefs.GetInt("ScoreSum", 0);
            AverageScore = (float)(scoreSum + Score) / (flightCount + 1);
            if (saveFlag)
            {
                PlayerPrefs.SetInt("FlightCount", flightCount + 1);
                PlayerPrefs.SetInt("ScoreSum", scoreSum + Score);
                if (Score > HighestScore)
                {
                    HighestScore = Score;
                    PlayerPrefs.SetInt("HighestScore", HighestScore);
                }
            }
        }

        /// <summary>
        /// Starts a flight from the menu. The music is chosen before the status becomes Gaming,
        /// since CollisionSpawner.Init reads its beats.
        /// </summary>
        public static void Game(GameTypeEnum type)
        {
            if (CurrStatus != GameStatusEnum.Idle)
            {
                return;
            }
            CurrGameType = type;
            // A fresh bend for each flight, after the type is set (Immersion halves it).
            CurveManager.Instance.ChangeImmediately();
            ShowTouchGuide = type == GameTypeEnum.TouchGuide;
            Score = 0;
            SingleVoyage = 0f;
            // Tells the game screen too: its exit button shows only while paused.
            Pause = false;
            AudioManager.PlayFlightMusic(type);
            CurrStatus = GameStatusEnum.Gaming;
        }

        /// <summary>
        /// Ends the flight: scores and distance are saved, Ending lasts endDuration, then Idle.
        /// </summary>
        public static void End(string reason)
        {
            if (CurrStatus != GameStatusEnum.Gaming)
            {
                return;
            }
            KLog.Log("Flight ended: " + reason);
            // Credits and Zen flights have no obstacles, so they do not count toward the scores.
            if (CurrGameType != GameTypeEnum.About && CurrGameType != GameTypeEnum.Zen)
            {
                CalAverageScore(true);
            }
            Voyage += SingleVoyage;
            PlayerPrefs.Save();
            CurrStatus = GameStatusEnum.Ending;
            WTimerManager.AddTimer(Instance.endDuration, EndCallback, Instance, true);
        }

        private static void EndCallback(WSimpleBundle bundle)
        {
            CurrStatus = GameStatusEnum.Idle;
        }

        // inherited functions //
        private void Awake()
        {
            Instance = this;
            // A new scene starts clean: handlers of a scene that is gone are dropped and the
            // flight's numbers reset. Runs before the other scripts' Awake subscribe again.
            GameStatusChange = null;
            GamePause = null;
            _Pause = false;
            CurrGameType = GameTypeEnum.Normal;
            ShowTouchGuide = false;
            Score = 0;
            SingleVoyage = 0f;
            HighestScore = PlayerPrefs.GetInt("HighestScore", 0);
            int flightCount = PlayerPrefs.GetInt("FlightCount", 0);
            AverageScore = flightCount > 0 ? (float)PlayerPrefs.GetInt("ScoreSum", 0) / flightCount : 0f;

            PiecesManager.Init();
            CurrStatus = GameStatusEnum.Init;
        }

        private void Update()
        {
            // The first Update comes after every Start in the scene, so the menu can open.
            if (CurrStatus == GameStatusEnum.Init)
            {
                // Applies the remembered quality and theme before the scene fades in.
                KQuality.Quality = KQuality.Quality;
                RenderManager.ChangeTheme(RenderManager.CurrTheme);
                CurrStatus = GameStatusEnum.Idle;
            }
        }
    }
}
