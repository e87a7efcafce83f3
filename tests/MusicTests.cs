/*
 * Exercises the music screen: previewing tracks, choosing which tracks flights may play, locked
 * rows, and the Zen purchase opening the EX row. The helpers reach a row by its index under
 * MusicWidget/Content and click parts under its CG child. FlightTracks samples the flight player
 * to learn which tracks flights can choose. Each test boots afresh, unlocks pieces, then opens the
 * screen with OpenMusic before reading rows, so state never carries between tests.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Track = Weltavex.AudioManager.MusicEnum;

namespace Weltavex.Tests
{
    public class MusicTests
    {
        // AudioManager's sources: 0 plays flights, 1 the music screen's preview.
        static AudioSource Source(int i) => AudioManager.Instance.GetComponents<AudioSource>()[i];
        /// <summary>
        /// Rows keep their layout order: the tests find Void tracks in row 0, Hope in row 1 and EX
        /// in row 2.
        /// </summary>
        static Transform Row(int i) => Fly.Find("Canvas/MusicWidget/Content").transform.GetChild(i);
        /// <summary>
        /// UIInput.Click's result is passed on; the tests expect false for a locked row, so it
        /// reports whether the click was taken.
        /// </summary>
        static bool ClickRow(int row, string part) => UIInput.Click(Row(row).Find("CG/" + part).gameObject);
        /// <summary>
        /// Tracks are numbered 1 and 2 within a row; a track counts as enabled when its checkmark
        /// object is active.
        /// </summary>
        static bool Checked(int row, int track) => Row(row).Find("CG/Toggle" + track + "/Border/Checkmark").gameObject.activeSelf;

        /// <summary>
        /// One second lets the screen's opening finish before its rows are read or clicked.
        /// </summary>
        static void OpenMusic()
        {
            Assert.True(Fly.Click("Canvas/MainWidget/MusicIcon/MusicBtn"));
            Engine.Run(1);
        }

        /// <summary>
        /// Forty calls gather the distinct clip names that flights picked. With a single enabled
        /// track the set holds one name, so tests can compare it directly.
        /// </summary>
        static HashSet<string> FlightTracks()
        {
            var played = new HashSet<string>();
            for (int i = 0; i < 40; i++)
            {
                AudioManager.PlayFlightMusic(GameManager.GameTypeEnum.Normal);
                played.Add(Source(0).clip.name);
            }
            return played;
        }

        [Fact]
        public void MusicScreenPreviewsTracksAndPicksTheFlightsMusic()
        {
            Fly.Boot();
            PiecesManager.UnlockPiece("Void_01");
            OpenMusic();
            // Rows form a two-column grid at x = ±250 and y = ±128, so the third row sits under
            // the first.
            Assert.Equal(new Vector2(-250, 128), Row(0).GetComponent<RectTransform>().anchoredPosition);
            Assert.Equal(new Vector2(250, 128), Row(1).GetComponent<RectTransform>().anchoredPosition);
            Assert.Equal(new Vector2(-250, -128), Row(2).GetComponent<RectTransform>().anchoredPosition);
            // The EX row is counted here although it stays inactive until Zen is owned.
            Assert.Equal(3, Fly.Find("Canvas/MusicWidget/Content").transform.childCount);

            // The reference is kept so the spin and play icon can be checked again after another
            // track is pressed.
            Transform bg = Row(0).Find("CG/Toggle1/MusicBG");
            // A press on a track's background previews it on source 1; while it plays, the play
            // icon is opaque and the background is rotated.
            Assert.True(ClickRow(0, "Toggle1/MusicBG"));
            Engine.Run(2);
            Assert.True(Source(1).isPlaying);
            Assert.Equal("Void1", Source(1).clip.name);
            Assert.Equal(1f, bg.Find("PlayIcon").GetComponent<Image>().color.a, 3);
            Assert.NotEqual(0f, bg.localEulerAngles.z);
            // Another track's button stops the one that plays, and resets that one.
            Assert.True(ClickRow(0, "Toggle2/MusicBG"));
            Engine.Run(1);
            Assert.False(Source(1).isPlaying);
            Assert.Equal(0f, bg.localEulerAngles.z);
            Assert.Equal(0f, bg.Find("PlayIcon").GetComponent<Image>().color.a, 3);

            // The label toggles the track's enabled state. Void 1 starts checked, so one click
            // turns it off.
            Assert.True(ClickRow(0, "Toggle1/Label"));
            Assert.False(Checked(0, 1));
            // The album button opens a different link for each language, so two clicks around a
            // language switch give two URLs. English is restored so later text checks read
            // English.
            Assert.True(Fly.Click("Canvas/MusicWidget/AlbumBtn"));
            LocalizationManager.CurrentLanguageCode = "zh-CN";
            Assert.True(Fly.Click("Canvas/MusicWidget/AlbumBtn"));
            LocalizationManager.CurrentLanguageCode = "en-US";
            Assert.Equal(2, Application.OpenedURLs.Count);
            Assert.Contains("soundcloud.com", Application.OpenedURLs[0]);
            Assert.Contains("music.163.com", Application.OpenedURLs[1]);

            // Shield closes the screen, and closing also stops a running preview.
            Assert.True(ClickRow(0, "Toggle2/MusicBG"));
            Engine.Run(0.5f);
            Assert.True(Source(1).isPlaying);
            Assert.True(Fly.Click("Canvas/MusicWidget/Shield"));
            Engine.Run(1);
            Assert.False(Source(1).isPlaying);

            // With Void 1 switched off, Void 2 is the only enabled unlocked track. The flight
            // loops it, shows its name at full alpha and keeps the Void theme's Dust particles.
            Assert.True(Fly.Click("Canvas/MainWidget/StartBtn"));
            Engine.Run(2);
            Assert.Equal(GameManager.GameStatusEnum.Gaming, GameManager.CurrStatus);
            Assert.True(Source(0).isPlaying && Source(0).loop);
            Assert.Equal("Void2", Source(0).clip.name);
            Assert.Equal(1f, Fly.Find("Canvas/GameWidget/Song").GetComponent<CanvasGroup>().alpha, 2);
            Assert.Equal("Void 2", Fly.Find("Canvas/GameWidget/Song/Name").GetComponent<Text>().text);
            Assert.True(Fly.Find("Follow/Particles/Dust").activeSelf);
        }

        [Fact]
        public void LastEnabledTrackOfTheOpenRowsStaysOnAndIsRemembered()
        {
            Fly.Boot();
            PiecesManager.UnlockPiece("Void_01");
            PiecesManager.UnlockPiece("Hope_01");
            OpenMusic();
            // Void 1, Void 2 and Hope 1 are switched off in turn, which leaves Hope 2 as the only
            // enabled track in an open row.
            Assert.True(ClickRow(0, "Toggle1/Label"));
            Assert.True(ClickRow(0, "Toggle2/Label"));
            Assert.True(ClickRow(1, "Toggle1/Label"));
            // EX's tracks are on, but its row is locked, so Hope 2 is the last one that counts.
            Assert.True(AudioManager.GetMusic(Track.EX1).enable);
            // The click is refused, so Hope 2 stays checked and is the one track flights play.
            Assert.True(ClickRow(1, "Toggle2/Label"));
            Assert.True(Checked(1, 2));
            Assert.Equal(new[] { "Hope2" }, FlightTracks());
            // Once Void 1 is back on, Hope 2 is no longer the last one and can be switched off.
            Assert.True(ClickRow(0, "Toggle1/Label"));
            Assert.True(ClickRow(1, "Toggle2/Label"));
            Assert.False(Checked(1, 2));

            // The reboot keeps the saved preferences, so the choices made above come back: only
            // Void 1 is on.
            Fly.Boot(7, true);
            OpenMusic();
            Assert.Equal(new[] { true, false, false, false }, new[] { Checked(0, 1), Checked(0, 2), Checked(1, 1), Checked(1, 2) });
            Assert.Equal(new[] { "Void1" }, FlightTracks());
        }

        [Fact]
        public void LockedRowsAreDimmedAndUnplayedAndZenOpensTheExRow()
        {
            Fly.Boot();
            PiecesManager.UnlockPiece("Void_01");
            OpenMusic();
            // A locked row is dimmed to half alpha, and clicks on its label or preview are
            // refused.
            CanvasGroup hope = Row(1).Find("CG").GetComponent<CanvasGroup>();
            Assert.Equal(0.5f, hope.alpha);
            Assert.False(ClickRow(1, "Toggle1/Label"));
            Assert.False(ClickRow(1, "Toggle2/MusicBG"));
            Assert.False(Source(1).isPlaying);
            Assert.Equal("Find a Hope piece to unlock", Row(1).Find("Text").GetComponent<Text>().text);
            Assert.False(Row(2).gameObject.activeSelf);
            // Hope tracks stay out of flights while their row is locked, even though they are
            // enabled. The set is ordered so it can be compared.
            Assert.Equal(new[] { "Void1", "Void2" }, FlightTracks().OrderBy(s => s));

            Assert.True(Fly.Click("Canvas/MusicWidget/Shield"));
            // The restore button is invoked directly, so the Settings screen never has to be
            // opened.
            Platform.Billing.OwnForTest(KPlatformNew.ZenProductId);
            Fly.Find("Canvas/SettingWidget/RestoreBtn").GetComponent<Button>().onClick.Invoke();
            Engine.Run(1);
            OpenMusic();
            // Owning Zen shows the EX row, undims the Hope row although no Hope piece is unlocked,
            // and starts the row's Rain effect. Flights then choose among all six tracks.
            Assert.True(Row(2).gameObject.activeSelf);
            Assert.Equal(1f, hope.alpha);
            Assert.True(Row(2).Find("Rain(Clone)").GetComponent<ParticleSystem>().isPlaying);
            Assert.True(ClickRow(2, "Toggle1/MusicBG"));
            Assert.Equal("EX1", Source(1).clip.name);
            Assert.Equal(6, FlightTracks().Count);

            // Flight picks are repeated until an EX track comes up, which relies on the random
            // choice reaching one.
            do AudioManager.PlayFlightMusic(GameManager.GameTypeEnum.Normal);
            while (!Source(0).clip.name.StartsWith("EX"));
            // The track's particles come beside the theme's, and a theme change keeps them.
            Assert.True(Fly.Find("Follow/Particles/Rain").activeSelf);
            // Dust belongs to the theme, and Rain is added beside it.
            Assert.True(Fly.Find("Follow/Particles/Dust").activeSelf);
            RenderManager.ChangeTheme(GameManager.ThemeEnum.Void);
            Assert.True(Fly.Find("Follow/Particles/Rain").activeSelf);
        }
    }
}
