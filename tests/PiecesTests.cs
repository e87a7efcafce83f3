/*
 * Covers story pieces: texts met in flight unlock them, the book displays them, and the first Hope
 * piece brings a new theme. It also covers the closing credits flight with its curtain
 * achievement, the guarantee counter for texts, and how GDEPieceData layers saved PlayerPrefs over
 * its data. Until advances the engine frame by frame until a condition holds. Texts finds live
 * texts that carry a piece. Profile prepares a saved profile and reboots into it. Each test boots
 * with a fixed seed before driving flights, menus and reboots.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Weltavex.Tests
{
    public class PiecesTests
    {
        /// <summary>
        /// These are the path prefixes for the main menu and the book.
        /// </summary>
        const string M = "Canvas/MainWidget/", B = "Canvas/BookWidget/";

        /// <summary>
        /// The loop counts 30 steps to a second, so 60 s allows up to 1800 steps, and it stops once
        /// done is true. The final call returns the check itself, so a condition met on the last
        /// step still passes.
        /// </summary>
        static bool Until(Func<bool> done, float seconds)
        {
            for (int i = 0; i < seconds * 30 && !done(); i++) Engine.Step();
            return done();
        }

        /// <summary>
        /// Only active root objects that carry a FlowText with a piece key count, so texts without
        /// a piece are skipped.
        /// </summary>
        static IEnumerable<FlowText> Texts() => Engine.Roots.Select(g => g.GetComponent<FlowText>())
            .Where(t => t != null && t.gameObject.activeSelf && t.pieceKey != null);

        /// <summary>
        /// The result is null while no live text carries that key.
        /// </summary>
        static FlowText Text(string key) => Texts().FirstOrDefault(t => t.pieceKey == key);

        static string Label(string path) => Fly.Find(path).GetComponent<Text>().text;

        // A profile holding these pieces and a text guaranteed at the first group's end, started again.
        static void Profile(int seed, params string[] keys)
        {
            Fly.Boot(seed);
            foreach (string k in keys) PiecesManager.UnlockPiece(k);
            // Five is the miss count that the guarantee test relies on.
            PlayerPrefs.SetInt("CurrNoGuaranteeCount", 5);
            Fly.Boot(seed, keepPrefs: true);
        }

        /// <summary>
        /// The pause screen needs about a second before its exit button takes clicks; after that
        /// the menu must reach Idle within 5 s.
        /// </summary>
        static void Exit()
        {
            Assert.True(Fly.Click("Canvas/GameWidget/PauseBtn"));
            Engine.Run(1.1f);
            Assert.True(Fly.Click("Canvas/GameWidget/ExitBtn"));
            Assert.True(Until(() => GameManager.CurrStatus == GameManager.GameStatusEnum.Idle, 5));
        }

        /// <summary>
        /// Finger 2 moves right from the screen centre by dx × 100 px on each of five frames, so dx
        /// = -1 ends 400 px to the left. One step after lifting lets the release be handled.
        /// </summary>
        static void Swipe(float dx)
        {
            var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            for (int k = 0; k <= 4; k++)
            {
                Input.SetFinger(2, centre + new Vector2(dx * 100f * k, 0f));
                Engine.Step();
            }
            Input.LiftFinger(2);
            Engine.Step();
        }

        [Fact]
        public void FirstTextUnlocksItsPieceWhichTheMenuCountsAndKeeps()
        {
            Fly.Boot(3);
            // PlayerPrefs is backed by a temporary file so the later reboot reads the unlock back
            // from disk.
            string file = Path.GetTempFileName();
            PlayerPrefs.FilePath = file;
            Assert.True(Fly.Click(M + "StartBtn"));
            FlowText text = null;
            Assert.True(Until(() => (text = Text("Void_01")) != null, 60));
            // The text starts invisible and becomes opaque once its piece is counted as unlocked.
            Assert.Equal("Nothing here", text.TMPRO.text);
            Assert.Equal(0f, text.TMPRO.alpha);
            Assert.True(Until(() => PiecesManager.UnlockedPieceCount == 1, 20));
            Assert.Equal(1f, text.TMPRO.alpha);
            Assert.Equal(1, PlayerPrefs.GetInt("Void_01_IsUnlocked"));
            // The world colour stays the same through the text's fade and changes only after its
            // flow time has passed.
            Color before = RenderManager.CurrColor;
            Engine.Run(text.fadeDuration + 0.5f);
            Assert.Equal("", text.TMPRO.text);
            ParticleSystem particle = text.GetComponentsInChildren<ParticleSystem>().Single();
            Assert.True(particle.isPlaying);
            Assert.Equal(before, RenderManager.CurrColor);
            Engine.Run(text.flowDuration);
            Assert.NotEqual(before, RenderManager.CurrColor);
            Exit();
            // The count label shows unlocked/total, with 6 pieces in all and the unlocked number
            // enlarged.
            Assert.Equal("<size=40>1</size>/6", Label(M + "BookIcon/PieceCount"));
            Assert.True(Fly.Find(M + "BookIcon").activeSelf);
            Assert.True(MainWidget.Instance.bookParticle.isPlaying);
            // The file path is set again before rebooting so the kept preferences are read from
            // the same file.
            PlayerPrefs.FilePath = file;
            Fly.Boot(3, keepPrefs: true);
            File.Delete(file);
            Assert.Equal("<size=40>1</size>/6", Label(M + "BookIcon/PieceCount"));
            Assert.Equal("Void_01", PiecesManager.GetUnlocked().Key);
        }

        [Fact]
        public void BookShowsPiecesInTheLanguageMarksThemReadAndCloses()
        {
            Fly.Boot(1);
            PiecesManager.UnlockPiece("Void_01");
            PiecesManager.UnlockPiece("Hope_01");
            // Russian is chosen and Settings is closed before the book opens, so the book shows
            // Russian text.
            Assert.True(Fly.Click(M + "SettingsIcon/SettingsBtn"));
            Assert.True(Fly.Click("Canvas/SettingWidget/Languages/Russian"));
            Assert.True(Fly.Click("Canvas/SettingWidget/Shield"));
            Engine.Run(1);
            // The book's particle plays while an unlocked piece is still unread.
            Assert.True(MainWidget.Instance.bookParticle.isPlaying);
            Assert.True(Fly.Click(M + "BookIcon/BookBtn"));
            Engine.Run(1);
            Assert.Equal("Здесь пусто", Label(B + "Summary"));
            Assert.Equal("Тьма тиха.\n\nОна ждёт.", Label(B + "Content"));
            Assert.Equal("1/2", Label(B + "Page"));
            // Each viewed page marks its piece read, so after both pages nothing is unread and the
            // particle stops when the book closes.
            Assert.True(Fly.Click(B + "NextBtn"));
            Assert.Equal("2/2", Label(B + "Page"));
            Assert.Empty(PiecesManager.HaveUnreadPiece());
            Assert.Equal(1, PlayerPrefs.GetInt("Hope_01_IsRead"));
            Assert.True(Fly.Click(B + "Shield"));
            Engine.Run(1);
            Assert.False(Fly.Find("Canvas/BookWidget").GetComponent<CanvasGroup>().blocksRaycasts);
            Assert.Equal(1f, Fly.Find("Canvas/MainWidget").GetComponent<CanvasGroup>().alpha);
            Assert.False(MainWidget.Instance.bookParticle.isPlaying);
            // After the book closes on the Hope page, the plane carries the Hope texture.
            Assert.Equal("PlaneHope", PlaneController.Instance.planeRenderer.material.mainTexture.name);
        }

        [Fact]
        public void FirstHopePieceBringsTheHopeThemeAfterTheMenuReturns()
        {
            // With four Void pieces unlocked, the next locked piece in story order is Hope_01.
            Profile(3, "Void_01", "Void_02", "Void_03", "Void_04");
            Assert.False(Fly.Find(M + "GuideBtn").activeSelf);
            Assert.True(Fly.Click(M + "StartBtn"));
            Assert.True(Until(() => PiecesManager.LastUnlockedTheme == GameManager.ThemeEnum.Hope, 60));
            Exit();
            // The flag and the guide button appear only after the menu returns, not during the
            // flight.
            Assert.True(PiecesManager.NewThemeUnlockFlag);
            Assert.True(Fly.Find(M + "GuideBtn").activeSelf);
            // A swipe left starts the change to Hope. The theme still reads Void at first and
            // becomes Hope about 3 s later, swapping backgrounds and particles.
            Swipe(-1);
            Assert.Equal(GameManager.ThemeEnum.Void, RenderManager.CurrTheme);
            Engine.Run(3);
            Assert.Equal(GameManager.ThemeEnum.Hope, RenderManager.CurrTheme);
            Assert.False(Fly.Find(M + "GuideBtn").activeSelf);
            Assert.True(Fly.Find("Follow/HopeBackground/Backdrop").activeSelf);
            Assert.False(Fly.Find("Follow/VoidBackground/Backdrop").activeSelf);
            Assert.True(Fly.Find("Follow/Particles/Stars").activeSelf);
            Assert.False(Fly.Find("Follow/Particles/Dust").activeSelf);
            Engine.Run(1);
            // The fog colour follows the theme colour at 75% brightness.
            Assert.Equal(RenderManager.CurrColor * 0.75f, RenderSettings.fogColor);
            // With two themes unlocked, a further swipe wraps back to Void.
            Swipe(-1);
            Assert.Equal(GameManager.ThemeEnum.Void, RenderManager.CurrTheme);
            // After a reboot the guide button stays hidden, so the flag was cleared for good.
            Fly.Boot(3, keepPrefs: true);
            Assert.False(Fly.Find(M + "GuideBtn").activeSelf);
        }

        [Fact]
        public void LastPieceTurnsTheFlightIntoTheCreditsAndTheCurtain()
        {
            // All but Hope_02 are unlocked, so the flight's next text is the last piece.
            Profile(3, "Void_01", "Void_02", "Void_03", "Void_04", "Hope_01");
            Social.Calls.Clear();
            Assert.True(Fly.Click(M + "StartBtn"));
            Assert.True(Until(() => TextSpawner.GameEndFlag, 60));
            // The obstacle count is taken when the end flag rises; the later check shows that no
            // obstacles spawn after it.
            int obstacles = CollisionSpawner.spawnList.Count;
            var seen = new List<string>();
            // New piece keys are collected in order, each only once, until the flight stops
            // Gaming, for up to 90 s.
            Assert.True(Until(() =>
            {
                seen.AddRange(Texts().Select(t => t.pieceKey).Where(k => !seen.Contains(k)));
                return GameManager.CurrStatus != GameManager.GameStatusEnum.Gaming;
            }, 90));
            Assert.Equal(new[] { "Hope_02", "About_01", "About_02", "About_03" }, seen);
            Assert.Equal(obstacles, CollisionSpawner.spawnList.Count);
            Assert.Equal(GameManager.GameTypeEnum.About, GameManager.CurrGameType);
            Assert.True(PiecesManager.GameEndFlag);
            // The curtain achievement is reported exactly once, and the spawner's end flag is
            // cleared afterwards.
            Assert.Equal(new[] { "ReportProgress achievement_curtain 100" }, Social.Calls);
            Assert.False(TextSpawner.GameEndFlag);
        }

        [Fact]
        public void CreditsFromSettingsGiveTheCurtainOnlyAfterTheStory()
        {
            // The credits run from Settings twice: first with no pieces, where no curtain is
            // reported, then with all six, where it is reported once.
            foreach (bool ended in new[] { false, true })
            {
                Fly.Boot(4);
                if (ended) foreach (string k in new[] { "Void_01", "Void_02", "Void_03", "Void_04", "Hope_01", "Hope_02" }) PiecesManager.UnlockPiece(k);
                Social.Calls.Clear();
                Assert.True(Fly.Click(M + "SettingsIcon/SettingsBtn"));
                Assert.True(Fly.Click("Canvas/SettingWidget/AboutBtn"));
                Assert.Equal(GameManager.GameTypeEnum.About, GameManager.CurrGameType);
                Assert.True(Until(() => GameManager.CurrStatus == GameManager.GameStatusEnum.Idle, 90));
                Assert.Equal(ended ? 1 : 0, Social.Calls.Count(c => c == "ReportProgress achievement_curtain 100"));
            }

            // Credits left after their end timer was added don't end the next flight.
            Fly.Boot(4);
            Assert.True(Fly.Click(M + "SettingsIcon/SettingsBtn"));
            Assert.True(Fly.Click("Canvas/SettingWidget/AboutBtn"));
            // The private end timer is read by reflection so the test can wait until the credits
            // have scheduled their end.
            var spawner = Engine.FindPath("TextSpawner").GetComponent<TextSpawner>();
            var endTimer = typeof(TextSpawner).GetField("_aboutEndTimer", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.True(Until(() => endTimer.GetValue(spawner) != null, 60));
            // Leaving before the timer fires and then starting a normal flight, the flight
            // outlives the end delay and stays Normal.
            Exit();
            Assert.True(Fly.Click(M + "StartBtn"));
            Engine.Run(spawner.aboutEndDelay + 2f);
            Assert.Equal(GameManager.GameStatusEnum.Gaming, GameManager.CurrStatus);
            Assert.Equal(GameManager.GameTypeEnum.Normal, GameManager.CurrGameType);
        }

        [Fact]
        public void LockedPiecesComeFirstInStoryOrderThenUnlockedOnes()
        {
            Fly.Boot(5);
            // UnlockPiece returns false for a piece already unlocked and for About_01, which is
            // not among the six counted pieces.
            Assert.True(PiecesManager.UnlockPiece("Hope_01"));
            Assert.False(PiecesManager.UnlockPiece("Hope_01"));
            Assert.False(PiecesManager.UnlockPiece("About_01"));
            Assert.Equal(6, PiecesManager.PieceCount);
            // GetLocked follows story order, so Void_01 comes first even though Hope_01 was
            // unlocked earlier.
            Assert.Equal("Void_01", PiecesManager.GetLocked().Key);
            Assert.True(Fly.Click(M + "StartBtn"));
            Engine.Run(1);
            // The text spawned at 200 carries the first locked piece.
            TextSpawner.SpawnText(200f);
            Assert.Equal("Void_01", Texts().Single().pieceKey);
            foreach (string k in new[] { "Void_01", "Void_02", "Void_03", "Void_04" }) PiecesManager.UnlockPiece(k);
            Assert.Equal("Hope_02", PiecesManager.GetLocked().Key);
            Assert.False(PiecesManager.GameEndFlag);
            // Unlocking the last locked piece makes GetLocked return null and raises the manager's
            // end flag.
            PiecesManager.UnlockPiece("Hope_02");
            Assert.Null(PiecesManager.GetLocked());
            Assert.True(PiecesManager.GameEndFlag);
            // Once every piece is unlocked, the text spawned at 300, the only one beyond 250,
            // carries an unlocked key, and the spawner's end flag stays down.
            TextSpawner.SpawnText(300f);
            Assert.Contains(Texts().Single(t => t.transform.position.z > 250f).pieceKey, PiecesManager.GetUnlockedList().Select(p => p.Key));
            Assert.False(TextSpawner.GameEndFlag);
        }

        [Fact]
        public void TextsComeSurelyAfterFiveMissesAndNeverRightAfterAText()
        {
            foreach (int seed in new[] { 5, 6 })
            {
                // Each seed starts with a counter of 5. The guaranteed Void_02 text resets it to
                // 0, and a later group raises it to 1.
                Profile(seed, "Void_01");
                Assert.True(Fly.Click(M + "StartBtn"));
                Assert.True(Until(() => Text("Void_02") != null, 60));
                Assert.Equal(0, PlayerPrefs.GetInt("CurrNoGuaranteeCount", -1));
                Assert.True(Until(() => PlayerPrefs.GetInt("CurrNoGuaranteeCount") == 1, 60));
            }
        }

        [Fact]
        public void LastPieceTextMissedStaysLockedAndObstaclesReturn()
        {
            // Seed 2 lets the last piece's text be missed; leaving the flight clears the spawner
            // flag and keeps Hope_02 locked.
            Profile(2, "Void_01", "Void_02", "Void_03", "Void_04", "Hope_01");
            Assert.True(Fly.Click(M + "StartBtn"));
            Assert.True(Until(() => TextSpawner.GameEndFlag, 60));
            Exit();
            Assert.False(TextSpawner.GameEndFlag);
            Assert.Equal("Hope_02", PiecesManager.GetLocked().Key);
            Assert.True(Fly.Click(M + "StartBtn"));
            // The next flight is a normal one, and obstacles spawn again within 10 s.
            Engine.Run(10);
            Assert.Equal(GameManager.GameTypeEnum.Normal, GameManager.CurrGameType);
            Assert.NotEmpty(CollisionSpawner.spawnList);
        }

        [Fact]
        public void ThemesUpToHopeCycleInOrderAndWrap()
        {
            // Themes change while the menu's first 1.2 s colour fade still runs.
            Fly.Boot(6, seconds: 0.2f);
            // With no piece unlocked, NextTheme has nowhere to go, and with only Void unlocked
            // PrevTheme stays put.
            RenderManager.NextTheme();
            Assert.Equal(GameManager.ThemeEnum.Void, RenderManager.CurrTheme);
            PiecesManager.UnlockPiece("Void_01");
            RenderManager.PrevTheme();
            Assert.Equal(GameManager.ThemeEnum.Void, RenderManager.CurrTheme);
            PiecesManager.UnlockPiece("Hope_01");
            var seen = new List<GameManager.ThemeEnum>();
            // Once Hope is unlocked, each step in either direction alternates between the two
            // themes.
            foreach (Action step in new Action[] { RenderManager.NextTheme, RenderManager.NextTheme, RenderManager.PrevTheme, RenderManager.PrevTheme })
            {
                step();
                seen.Add(RenderManager.CurrTheme);
            }
            Assert.Equal(new[] { GameManager.ThemeEnum.Hope, GameManager.ThemeEnum.Void, GameManager.ThemeEnum.Hope, GameManager.ThemeEnum.Void }, seen);
            // The stored theme index reads 0 while Void is current.
            Assert.Equal(0, PlayerPrefs.GetInt("Theme", -1));
            // After the menu's fade, the fog and camera background are the theme colour at 75%.
            Engine.Run(1.5f);
            Assert.Equal(RenderManager.CurrColor * 0.75f, RenderSettings.fogColor);
            Assert.Equal(RenderManager.CurrColor * 0.75f, Camera.main.backgroundColor);
        }

        [Fact]
        public void PieceStoreSavedValuesOverrideTheDataAndWriteThrough()
        {
            Fly.Boot(8);
            // Values saved before the reboot override the piece's data: the saved summary is
            // displayed, while the content still comes from data.
            PlayerPrefs.SetString("Void_02_EnglishSummary", "Saved");
            PlayerPrefs.SetInt("Void_02_IsUnlocked", 1);
            Fly.Boot(8, keepPrefs: true);
            Assert.True(Fly.Click(M + "BookIcon/BookBtn"));
            Assert.Equal("Saved", Label(B + "Summary"));
            Assert.Equal("A light far ahead.", Label(B + "Content"));
            GDEPieceData piece = PiecesManager.GetUnlocked();
            // Opening the book on the piece marks it read.
            Assert.Equal(1, PlayerPrefs.GetInt("Void_02_IsRead"));
            // Assigning a field writes it to its PlayerPrefs key at once.
            piece.ruSummary = "Новое";
            Assert.Equal("Новое", PlayerPrefs.GetString("Void_02_ruSummary"));
            // Reset brings back the data value and removes the saved key.
            piece.Reset_EnglishSummary();
            Assert.Equal("A far light", piece.EnglishSummary);
            Assert.False(PlayerPrefs.HasKey("Void_02_EnglishSummary"));
            // The clone gets a new key, carries the saved field values and writes its TitleKey
            // under that key but no Character. The new key is registered under the Piece schema.
            GDEPieceData copy = piece.ShallowClone();
            Assert.NotEqual(piece.Key, copy.Key);
            Assert.Equal("Новое", copy.ruSummary);
            Assert.Equal(2, PlayerPrefs.GetInt(copy.Key + "_TitleKey"));
            Assert.False(PlayerPrefs.HasKey(copy.Key + "_Character"));
            GDEDataManager.GetAllDataKeysBySchema("Piece", out List<string> keys);
            Assert.Contains(copy.Key, keys);
        }

        [Fact]
        public void DataValuesLoadFirstThenSavedOnesOnTop()
        {
            Fly.Boot(9);
            GDEDataManager.Get("Void_01", out Dictionary<string, object> data);
            // Saved values, even 0 and an empty string, win over the data when the dictionary is
            // loaded, while unsaved fields keep their data values.
            PlayerPrefs.SetInt("Void_01_TitleKey", 0);
            PlayerPrefs.SetString("Void_01_EnglishContent2", "");
            var piece = new GDEPieceData("Void_01");
            piece.LoadFromDict("Void_01", data);
            Assert.Equal(0, piece.TitleKey);
            Assert.Equal("", piece.EnglishContent2);
            Assert.Equal("Nothing here", piece.EnglishSummary);
            // ResetAll brings back the data values for the fields that were overridden.
            piece.ResetAll();
            Assert.Equal(1, piece.TitleKey);
            Assert.Equal("It waits.", piece.EnglishContent2);
            PlayerPrefs.SetInt("Void_01_Character", 3);
            // Loading with a null dictionary still applies saved values, such as Character 3, and
            // leaves TitleKey at the value it already had.
            piece.LoadFromDict("Void_01", null);
            Assert.Equal(3, piece.Character);
            Assert.Equal(1, piece.TitleKey);
        }
    }
}
