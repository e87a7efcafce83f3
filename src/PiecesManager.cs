using System;
using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;

namespace Weltavex
{
    /// <summary>
    /// The story pieces from the GDE data. A piece's theme is the prefix of its key (Void_01,
    /// Hope_01, EX_01); About_NN keys are the credits read in the About flight and are not
    /// collected. Pieces are ordered by theme, then by key, and the last of that order ends the
    /// story.
    /// </summary>
    public static class PiecesManager
    {
        const string PieceSchema = "Piece";
        const string AboutPrefix = "About";

        // class properties //
        public static Dictionary<GameManager.ThemeEnum, List<GDEPieceData>> UnlockedPieceDic;
        public static GameManager.ThemeEnum LastUnlockedTheme { get; private set; }
        // Set when a piece opens a theme; UIManager switches to it and clears the flag.
        public static bool NewThemeUnlockFlag;
        public static string LastPieceKey { get; private set; }

        public static int PieceCount
        {
            get { return _PieceList.Count; }
        }

        public static int UnlockedPieceCount
        {
            get
            {
                int count = 0;
                foreach (List<GDEPieceData> list in UnlockedPieceDic.Values)
                {
                    count += list.Count;
                }
                return count;
            }
        }

        public static int AboutPieceCount
        {
            get { return _AboutList.Count; }
        }

        /// <summary>
        /// The last piece of the story is unlocked.
        /// </summary>
        public static bool GameEndFlag
        {
            get { return LastPieceKey != null && _PieceDic[LastPieceKey].IsUnlocked; }
        }

        // class variables //
        static List<GDEPieceData> _PieceList = new List<GDEPieceData>();
        static List<GDEPieceData> _AboutList = new List<GDEPieceData>();
        static Dictionary<string, GDEPieceData> _PieceDic = new Dictionary<string, GDEPieceData>();

        // class functions //
        /// <summary>
        /// Loads Resources/gde_data and the saved progress, and rebuilds every list from them.
        /// </summary>
        public static void Init()
        {
            GDEDataManager.Init("gde_data");
            List<string> keys;
            GDEDataManager.GetAllDataKeysBySchema(PieceSchema, out keys);

            _PieceList = new List<GDEPieceData>();
            _AboutList = new List<GDEPieceData>();
            _PieceDic = new Dictionary<string, GDEPieceData>();
            UnlockedPieceDic = new Dictionary<GameManager.ThemeEnum, List<GDEPieceData>>();
            foreach (GameManager.ThemeEnum theme in Enum.GetValues(typeof(GameManager.ThemeEnum)))
            {
                if (theme != GameManager.ThemeEnum.Null)
                {
                    UnlockedPieceDic[theme] = new List<GDEPieceData>();
                }
            }
            LastUnlockedTheme = GameManager.ThemeEnum.Null;
            NewThemeUnlockFlag = false;
            LastPieceKey = null;

            for (int i = 0; i < keys.Count; i++)
            {
                GDEPieceData piece = new GDEPieceData(keys[i]);
                Dictionary<string, object> dict;
                GDEDataManager.Get(keys[i], out dict);
                piece.LoadFromDict(keys[i], dict);
                if (keys[i].StartsWith(AboutPrefix + "_"))
                {
                    _AboutList.Add(piece);
                }
                else
                {
                    _PieceList.Add(piece);
                    _PieceDic[piece.Key] = piece;
                }
            }
            _PieceList.Sort(CompareKey);
            _AboutList.Sort(CompareKey);

            for (int i = 0; i < _PieceList.Count; i++)
            {
                if (_PieceList[i].IsUnlocked)
                {
                    AddUnlocked(_PieceList[i]);
                }
            }
            // Loading saved progress is no news: only a piece unlocked in play raises the flag.
            NewThemeUnlockFlag = false;
            if (_PieceList.Count > 0)
            {
                LastPieceKey = _PieceList[_PieceList.Count - 1].Key;
            }
        }

        public static GDEPieceData GetAbout(int index)
        {
            return _AboutList[index];
        }

        /// <summary>
        /// The first locked piece in story order, or null once all are unlocked.
        /// </summary>
        public static GDEPieceData GetLocked()
        {
            for (int i = 0; i < _PieceList.Count; i++)
            {
                if (!_PieceList[i].IsUnlocked)
                {
                    return _PieceList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// A random unlocked piece, or null when none is unlocked.
        /// </summary>
        public static GDEPieceData GetUnlocked()
        {
            List<GDEPieceData> list = GetUnlockedList();
            if (list.Count == 0)
            {
                return null;
            }
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        public static bool HavePiece()
        {
            return UnlockedPieceCount > 0;
        }

        /// <summary>
        /// The unlocked pieces not read yet in the book, in story order; empty when none.
        /// </summary>
        public static List<GDEPieceData> HaveUnreadPiece()
        {
            List<GDEPieceData> list = new List<GDEPieceData>();
            for (int i = 0; i < _PieceList.Count; i++)
            {
                if (_PieceList[i].IsUnlocked && !_PieceList[i].IsRead)
                {
                    list.Add(_PieceList[i]);
                }
            }
            return list;
        }

        /// <summary>
        /// The unlocked pieces in story order, as the book shows them.
        /// </summary>
        public static List<GDEPieceData> GetUnlockedList()
        {
            List<GDEPieceData> list = new List<GDEPieceData>();
            for (int i = 0; i < _PieceList.Count; i++)
            {
                if (_PieceList[i].IsUnlocked)
                {
                    list.Add(_PieceList[i]);
                }
            }
            return list;
        }

        /// <summary>
        /// True when the piece was locked and is now unlocked. Credits and unknown keys are never
        /// unlocked.
        /// </summary>
        public static bool UnlockPiece(string key)
        {
            GDEPieceData piece;
            if (key == null || !_PieceDic.TryGetValue(key, out piece) || piece.IsUnlocked)
            {
                return false;
            }
            // The setter saves the flag through GDEDataManager.
            piece.IsUnlocked = true;
            AddUnlocked(piece);
            return true;
        }

        /// <summary>
        /// Progress is written on every change; this puts it on disk.
        /// </summary>
        public static void Save()
        {
            PlayerPrefs.Save();
        }

        static void AddUnlocked(GDEPieceData piece)
        {
            GameManager.ThemeEnum theme = GetTheme(piece.Key);
            UnlockedPieceDic[theme].Add(piece);
            if (theme > LastUnlockedTheme)
            {
                LastUnlockedTheme = theme;
                NewThemeUnlockFlag = true;
            }
        }

        static int CompareKey(GDEPieceData a, GDEPieceData b)
        {
            int result = GetTheme(a.Key).CompareTo(GetTheme(b.Key));
            return result != 0 ? result : string.CompareOrdinal(a.Key, b.Key);
        }

        /// <summary>
        /// Void_01 gives Void. Credits have no theme and sort as Null.
        /// </summary>
        static GameManager.ThemeEnum GetTheme(string key)
        {
            GameManager.ThemeEnum theme;
            string prefix = key.Split('_')[0];
            if (Enum.TryParse(prefix, out theme) && theme != GameManager.ThemeEnum.Null)
            {
                return theme;
            }
            return GameManager.ThemeEnum.Null;
        }
    }
}
