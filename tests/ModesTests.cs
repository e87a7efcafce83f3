/*
 * Checks the splash screen and the Immersion and Zen modes by driving the menu through UI clicks
 * and reading back scene state. Shared helpers read canvas alpha, a particle shader colour and a
 * layout fingerprint built from a tunnel's active children. ImmersionFlight fixes the polar lights
 * so they always appear and change colour on a set 3 s schedule, then starts an Immersion flight.
 * Each test begins with Fly.Boot on a fresh profile; where a test calls it again, the scene before
 * is discarded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Weltavex.Tests
{
    public class ModesTests
    {
        static float Alpha(string path) => Fly.Find(path).GetComponent<CanvasGroup>().alpha;
        /// <summary>
        /// Reads the _TopColor shader property from the particle renderer's material, which changes
        /// when a polar light steps its colour.
        /// </summary>
        static Color TopColor(ParticleSystem p) => p.GetComponent<Renderer>().material.GetColor("_TopColor");
        /// <summary>
        /// Joins the local positions of the active children, so any change in layout or visibility
        /// yields a different string.
        /// </summary>
        static string Shape(Transform t) => string.Join(";", Enumerable.Range(0, t.childCount).Select(t.GetChild)
            .Where(c => c.gameObject.activeSelf).Select(c => c.localPosition.ToString()));

        [Fact]
        public void SplashFadesInItsChildThenLoadsFly()
        {
            // Booting at Splash for only 0.5 s catches the logo partway through its fade, before
            // any GameManager exists.
            Fly.Boot(7, false, 0.5f, "Splash");
            Assert.InRange(Alpha("Canvas/SplashWidget/Logo"), 0.3f, 0.8f);
            Assert.Null(Engine.FindPath("GameManager"));
            Engine.Run(0.6f);
            Assert.Null(Engine.FindPath("Canvas/SplashWidget"));
            Assert.NotNull(Engine.FindPath("GameManager"));
            Engine.Run(4);
            Assert.Equal(GameManager.GameStatusEnum.Idle, GameManager.CurrStatus);
            Assert.Equal(1f, Alpha("Canvas/MainWidget"));
        }

        [Fact]
        public void ImmersionOpensWithAHintThenFliesInItsOwnTheme()
        {
            Fly.Boot();
            // The Immersion icon stays hidden until a piece is unlocked and MainWidget.Open
            // refreshes the menu.
            Assert.False(Fly.Find("Canvas/MainWidget/ImmersionIcon").activeSelf);
            PiecesManager.UnlockPiece("Void_01");
            MainWidget.Instance.Open();
            var hint = Fly.Find("Canvas/ImmersionWidget/HintBg").GetComponent<RectTransform>();
            Transform line = Fly.Find("Canvas/ImmersionWidget/Line1").transform;
            Assert.True(Fly.Click("Canvas/MainWidget/ImmersionIcon/ImmersionBtn"));
            Engine.Run(1.5f);
            // On the first opening, the hint sits at -97 after 1.5 s and moves to 76 after another
            // 4 s, while the line rotates. On the second opening, it is already at 76 by 1.5 s.
            Assert.Equal(-97f, hint.anchoredPosition.y, 1);
            float angle = line.localEulerAngles.z;
            Engine.Run(4);
            Assert.Equal(76f, hint.anchoredPosition.y, 1);
            Assert.NotEqual(angle, line.localEulerAngles.z);
            Assert.True(Fly.Click("Canvas/ImmersionWidget/Shield"));
            Engine.Run(1);
            Assert.Equal(1f, Alpha("Canvas/MainWidget"));
            Assert.True(Fly.Click("Canvas/MainWidget/ImmersionIcon/ImmersionBtn"));
            Engine.Run(1.5f);
            Assert.Equal(76f, hint.anchoredPosition.y, 1);

            Assert.True(Fly.Click("Canvas/ImmersionWidget/StartBtn"));
            Engine.Run(3);
            Assert.Equal(GameManager.GameTypeEnum.Immersion, GameManager.CurrGameType);
            Assert.Equal(GameManager.ThemeEnum.Immersion, RenderManager.CurrTheme);
            Vector2 bend = VacuumShaders.CurvedWorld.CurvedWorld_Controller.get.Bend;
            // The Immersion flight bends the world by a nonzero amount, limited to 0.5 in x and 1
            // in y. It uses a colour with equal red, green and blue, and an Immersion music clip.
            Assert.True(bend != Vector2.zero && Mathf.Abs(bend.x) <= 0.5f && Mathf.Abs(bend.y) <= 1f, bend.ToString());
            Color c = RenderManager.CurrColor;
            Assert.True(c.r == c.g && c.g == c.b);
            Assert.StartsWith("Immersion", AudioManager.Instance.GetComponent<AudioSource>().clip.name);
            Transform tunnel = Fly.Find("Follow/FinalTunnelBackground").transform;
            Assert.True(tunnel.childCount > 0 && tunnel.GetChild(0).gameObject.activeSelf);
            string shape = Shape(tunnel);
            var lights = new[] { "PolarLights/PolarLight1/Aurora", "PolarLights/PolarLight2/Aurora" }
                .Select(p => Fly.Find(p).GetComponent<ParticleSystem>()).ToArray();
            Color[] tops = lights.Select(TopColor).ToArray();
            var played = new bool[2];
            for (int i = 0; i < 30; i++)
            {
                Engine.Run(1);
                // Over 30 s, the test records whether each light ever played. A light's top colour
                // must have changed exactly when it played.
                for (int k = 0; k < 2; k++) played[k] |= lights[k].isPlaying;
            }
            Assert.Contains(true, played);
            for (int k = 0; k < 2; k++) Assert.Equal(played[k], TopColor(lights[k]) != tops[k]);
            Assert.NotEqual(shape, Shape(tunnel));

            // Ending the flight returns the theme to Void.
            GameManager.End("Exit");
            Engine.Run(3);
            Assert.Equal(GameManager.GameStatusEnum.Idle, GameManager.CurrStatus);
            Assert.Equal(GameManager.ThemeEnum.Void, RenderManager.CurrTheme);
        }

        // The scene's two polar lights, sure to show and changing colour every 3 s, then an
        // Immersion flight started from the menu.
        static PolarLight[] ImmersionFlight()
        {
            PiecesManager.UnlockPiece("Void_01");
            MainWidget.Instance.Open();
            PolarLight[] lights = Fly.Find("PolarLights").GetComponentsInChildren<PolarLight>();
            foreach (PolarLight light in lights)
            {
                // An appear probability of 1 makes the lights certain to show, and equal low and
                // high durations fix each colour step at 3 s.
                light.appearProbobilityL = 1f;
                light.colorDurationL = light.colorDurationH = 3f;
            }
            Assert.True(Fly.Click("Canvas/MainWidget/ImmersionIcon/ImmersionBtn"));
            Engine.Run(1.5f);
            Assert.True(Fly.Click("Canvas/ImmersionWidget/StartBtn"));
            return lights;
        }

        [Fact]
        public void PolarLightsPairWithLiveLightsOnlyAndRestOnceTheFlightEnds()
        {
            // A scene loaded again: the lights of the one before are gone.
            Fly.Boot();
            // Booting twice checks that the lights from the first scene are not kept as partners.
            Fly.Boot();
            PolarLight[] lights = ImmersionFlight();
            Engine.Run(5);
            // _theOther is private, so reflection reads each light's partner to check that the two
            // scene lights point at each other.
            var other = typeof(PolarLight).GetField("_theOther", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Assert.Same(lights[1], other.GetValue(lights[0]));
            Assert.Same(lights[0], other.GetValue(lights[1]));
            // The colour step due at 6 s comes after the flight has ended.
            GameManager.End("Exit");
            Engine.Run(1.5f);
            // Both lights have stopped within 1.5 s of the end and stay stopped after the game is
            // Idle.
            Assert.All(lights, l => Assert.False(l.particle.isPlaying));
            Engine.Run(1);
            Assert.Equal(GameManager.GameStatusEnum.Idle, GameManager.CurrStatus);
            Assert.All(lights, l => Assert.False(l.particle.isPlaying));

            // A lone light keeps moving.
            Fly.Boot();
            // Removing one light leaves the other without a partner. It must still change pose
            // between 10 s and 20 s into the flight.
            Object.Destroy(Fly.Find("PolarLights/PolarLight2"));
            Transform lone = ImmersionFlight()[0].transform;
            Engine.Run(10);
            // Adding position and angles into one vector gives a pose fingerprint that changes
            // when either part moves.
            Vector3 pose = lone.localPosition + lone.localEulerAngles;
            Engine.Run(10);
            Assert.Equal(GameManager.GameStatusEnum.Gaming, GameManager.CurrStatus);
            Assert.NotEqual(pose, lone.localPosition + lone.localEulerAngles);
        }

        [Fact]
        public void ZenStartsOnlyOnceUnlockedThenFliesWithoutObstacles()
        {
            Fly.Boot();
            PiecesManager.UnlockPiece("Void_01");
            Assert.True(Fly.Click("Canvas/MainWidget/ZenIcon/ZenBtn"));
            Engine.Run(1);
            Assert.Equal(1f, Alpha("Canvas/ZenWidget"));
            Button start = Fly.Find("Canvas/ZenWidget/StartBtn").GetComponent<Button>();
            // While Zen is locked, the start button does not receive clicks. Invoking its onClick
            // directly also starts no flight.
            Assert.False(Fly.Click("Canvas/ZenWidget/StartBtn"));
            start.onClick.Invoke();
            Engine.Run(1);
            Assert.Equal(GameManager.GameStatusEnum.Idle, GameManager.CurrStatus);
            Assert.True(Fly.Click("Canvas/ZenWidget/Shield"));
            Engine.Run(1);
            Assert.Equal(UIManager.WidgetEnum.main, UIManager.CurrWidget);
            Assert.Equal(0f, Alpha("Canvas/ZenWidget"));
            Assert.Equal(1f, Alpha("Canvas/MainWidget"));

            Platform.Billing.OwnForTest(KPlatformNew.ZenProductId);
            // With the product owned, the settings restore button sets ZenUnlockFlag without any
            // purchase step.
            Fly.Find("Canvas/SettingWidget/RestoreBtn").GetComponent<Button>().onClick.Invoke();
            Assert.True(GameManager.ZenUnlockFlag);
            Assert.True(Fly.Click("Canvas/MainWidget/ZenIcon/ZenBtn"));
            Engine.Run(1);
            Assert.True(Fly.Click("Canvas/ZenWidget/StartBtn"));
            var keys = new HashSet<string>();
            // The loop runs for up to 200 s until some FlowText with a piece key appears. Each
            // second it requires that no active root object carries a PlaneCollision.
            for (int i = 0; i < 200 && keys.Count == 0; i++)
            {
                Engine.Run(1);
                Assert.DoesNotContain(Engine.Roots, g => g.activeInHierarchy && g.GetComponent<PlaneCollision>() != null);
                keys.UnionWith(Engine.Roots.Select(g => g.GetComponent<FlowText>()).Where(t => t != null && t.pieceKey != null).Select(t => t.pieceKey));
            }
            Assert.Equal(GameManager.GameTypeEnum.Zen, GameManager.CurrGameType);
            Assert.Equal(GameManager.GameStatusEnum.Gaming, GameManager.CurrStatus);
            // Only the already unlocked Void_01 shows as text, and the unlocked count stays at 1.
            Assert.Equal(new[] { "Void_01" }, keys);
            Assert.Equal(1, PiecesManager.UnlockedPieceCount);
        }
    }
}
