/*
 * Covers the settings screens: language, steering, sensitivity and quality choices that persist
 * across reboots; colour hues and range sliders; the hint's delayed closing; the sign-in button;
 * and restoring the Zen purchase. OpenColours goes through OpenSettings, and each waits a second
 * for its screen to open. DragTo turns a normalized slider value into a screen point for
 * UIInput.Drag. Quality checks that the camera effects and the shield blur follow the chosen
 * level.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Weltavex.Tests
{
    public class SettingsTests
    {
        const string S = "Canvas/SettingWidget/", C = "Canvas/ColorSettingWidget/";
        /// <summary>
        /// A hue's index is its bit in ColorEnable: Red is 1, Blue is 1 &lt;&lt; 5 and White is 1
        /// &lt;&lt; 7.
        /// </summary>
        static readonly string[] Hues = { "Red", "Orange", "Yellow", "Green", "Cyan", "Blue", "Purple", "White" };

        static void OpenSettings()
        {
            Assert.True(Fly.Click("Canvas/MainWidget/SettingsIcon/SettingsBtn"));
            Engine.Run(1);
        }

        static void OpenColours()
        {
            OpenSettings();
            Assert.True(Fly.Click(S + "ColorSettingBtn"));
            Engine.Run(1);
        }

        static CanvasGroup Cg(string path) => Fly.Find(path).GetComponent<CanvasGroup>();

        static int FontSize(string path) => Fly.Find(path).GetComponentInChildren<Text>(true).fontSize;

        // Drags a range slider's handle to the screen point of normalized value v (the slider is 400 wide).
        static void DragTo(string handle, float v)
        {
            RectTransform slider = (RectTransform)Fly.Find(handle).transform.parent;
            // The x coordinate is the screen centre plus (slider x + (v − 0.5) × 400) ×
            // scaleFactor. With the slider at 0, v = 0.3 lands 80 canvas units left of centre.
            float x = Screen.width / 2f + (slider.position.x + (v - 0.5f) * 400f) * UIManager.Canvas.scaleFactor;
            Assert.True(UnityEngine.EventSystems.UIInput.Drag(Fly.Find(handle), new Vector2(x, Screen.height / 2f)));
        }

        /// <summary>
        /// High quality enables both camera effects and gives every shield the blur material;
        /// Performance disables them and clears the material.
        /// </summary>
        static void Quality(bool high)
        {
            Assert.Equal(high, Camera.main.GetComponent<FxPro>().enabled);
            Assert.Equal(high, Camera.main.GetComponent<BlurBehind>().enabled);
            foreach (Image shield in UIManager.Instance.shieldArr)
                Assert.Equal(high ? UIManager.Instance.blurMaterial : null, shield.material);
        }

        [Fact]
        public void SettingsApplyAndAreRemembered()
        {
            Fly.Boot(1);
            OpenSettings();
            Assert.True(Cg("Canvas/SettingWidget").blocksRaycasts);
            Assert.Equal("v" + GameManager.Instance.version, Fly.Find(S + "Version").GetComponent<Text>().text);
            Assert.True(Fly.Click(S + "Languages/Russian"));
            // Gyro steering hides the help button, and SecureTouch shows it again.
            Assert.True(Fly.Click(S + "Steering/Gyro"));
            Assert.Equal(InputManager.inputTypeEnum.Gyro, InputManager.InputType);
            Assert.False(Fly.Find(S + "HelpBtn").activeSelf);
            Assert.True(Fly.Click(S + "Steering/SecureTouch"));
            Assert.True(InputManager.SecureTouchFlag);
            Assert.True(Fly.Find(S + "HelpBtn").activeSelf);
            Assert.True(Fly.Click(S + "YInverse"));
            Assert.True(UnityEngine.EventSystems.UIInput.SetSlider(Fly.Find(S + "Sensitivity"), 0.5f));
            Assert.True(Fly.Click(S + "Quality/Performance"));
            Quality(false);
            Assert.True(Fly.Click(S + "Shield"));
            Engine.Run(1);
            Assert.False(Cg("Canvas/SettingWidget").blocksRaycasts);
            Assert.True(Cg("Canvas/MainWidget").blocksRaycasts);

            // The reboot keeps preferences: Russian returns along with its smaller hint font of
            // 25, low quality, every chosen toggle and the 0.5 sensitivity.
            Fly.Boot(1, keepPrefs: true);
            Assert.Equal("ru", LocalizationManager.CurrentLanguageCode);
            Assert.Equal(25, FontSize("Canvas/HintWidget"));
            Quality(false);
            OpenSettings();
            foreach (string on in new[] { "Languages/Russian", "Steering/SecureTouch", "YInverse", "Quality/Performance" })
                Assert.True(Fly.Find(S + on).GetComponent<Toggle>().isOn, on);
            Assert.Equal(0.5f, Fly.Find(S + "Sensitivity").GetComponent<Slider>().value);
            Assert.True(Fly.Click(S + "Quality/High"));
            Quality(true);
            Assert.True(Fly.Click(S + "Shield"));
            Assert.True(Fly.Click("Canvas/MainWidget/MusicIcon/MusicBtn"));
            Engine.Run(1);
            // The music row's text contains a Cyrillic letter, so the language reaches that screen
            // too.
            Assert.Matches("[А-я]", MusicWidget.Instance.content.GetChild(0).GetComponentInChildren<Text>().text);
            Assert.True(Fly.Click("Canvas/MusicWidget/Shield"));
            Engine.Run(1);

            // Both fingers high: with invert Y and half sensitivity the craft sinks at half speed.
            Assert.True(Fly.Click("Canvas/MainWidget/StartBtn"));
            Engine.Run(3);
            // Both fingers sit at the same height. After half a second the craft's y lands between
            // -1.6 and -1.4.
            Input.SetFinger(0, new Vector2(480, 810));
            Input.SetFinger(1, new Vector2(1440, 810));
            Engine.Run(0.5f);
            float y = PlaneController.Instance.transform.position.y;
            Assert.InRange(y, -1.6f, -1.4f);
            // With one finger lifted, the height holds to three decimals.
            Input.LiftFinger(1);
            Engine.Run(0.5f);
            Assert.Equal(y, PlaneController.Instance.transform.position.y, 3);
            // All fingers are lifted so that no touch stays down at the end of the test.
            Input.LiftAll();
        }

        [Fact]
        public void ColourSettingsSwitchHuesAndBoundsAndAreRemembered()
        {
            Fly.Boot(2);
            OpenColours();
            // Clicking every hue leaves only White on, because the last enabled hue cannot be
            // switched off.
            foreach (string hue in Hues)
                Assert.True(Fly.Click(C + hue));
            Assert.Equal(1 << 7, RenderManager.ColorEnable);
            Assert.True(Fly.Find(C + "White").GetComponent<Toggle>().isOn);
            // The saturation minimum, dragged to the top, stops at 0.65, 0.05 below the maximum of
            // 0.7. The value maximum, dragged to the bottom, stops at 0.72, 0.02 above the minimum
            // of 0.7.
            DragTo(C + "Saturation/MinHandle", 1f);
            DragTo(C + "Value/MaxHandle", 0f);
            Assert.Equal(0.65f, RenderManager.SaturationLow, 3);
            Assert.Equal(0.7f, RenderManager.SaturationHigh, 3);
            Assert.Equal(0.7f, RenderManager.ValueLow, 3);
            Assert.Equal(0.72f, RenderManager.ValueHigh, 3);
            Assert.True(Fly.Click(C + "Shield"));
            Engine.Run(1);
            Assert.False(Cg("Canvas/ColorSettingWidget").blocksRaycasts);

            Fly.Boot(2, keepPrefs: true);
            Assert.Equal(1 << 7, RenderManager.ColorEnable);
            Assert.Equal(0.65f, RenderManager.SaturationLow, 3);
            // After a reboot the tint is near grey: saturation under 0.1 and value within the
            // saved 0.7–0.72 bounds.
            Color.RGBToHSV(RenderManager.CurrColor, out _, out float s, out float v);
            Assert.True(s < 0.1f && v >= 0.699f && v <= 0.721f, RenderManager.CurrColor.ToString());
            OpenColours();
            for (int i = 0; i < 8; i++)
                Assert.Equal(i == 7, Fly.Find(C + Hues[i]).GetComponent<Toggle>().isOn);
            // Disabled hues are dimmed to 0.6 alpha.
            Assert.Equal(0.6f, Cg(C + "Red").alpha, 3);
        }

        [Fact]
        public void HintIgnoresEarlyClicksThenClosesForGood()
        {
            // The boot runs only a second, so the first click comes while the hint still ignores
            // clicks and it stays open.
            Fly.Boot(3, seconds: 1f);
            CanvasGroup hint = Cg("Canvas/HintWidget");
            Assert.True(hint.blocksRaycasts);
            Assert.True(Fly.Click("Canvas/HintWidget/Shield"));
            Engine.Run(0.6f);
            Assert.Equal(1f, hint.alpha);
            // A second later the click closes the hint, and a further click is not taken. After a
            // reboot the hint stays closed.
            Engine.Run(1f);
            Assert.True(Fly.Click("Canvas/HintWidget/Shield"));
            Engine.Run(0.6f);
            Assert.Equal(0f, hint.alpha);
            Assert.False(Fly.Click("Canvas/HintWidget/Shield"));

            Fly.Boot(3, keepPrefs: true);
            Assert.False(Cg("Canvas/HintWidget").blocksRaycasts);
            Assert.Equal(0f, Cg("Canvas/HintWidget").alpha);
        }

        [Fact]
        public void AchievementsButtonOnlyAsksToSignIn()
        {
            Fly.Boot(4);
            Social.Calls.Clear();
            // Each press only asks to authenticate, and login stays false.
            Assert.True(Fly.Click("Canvas/MainWidget/GoogleIcon/GoogleBtn"));
            Assert.True(Fly.Click("Canvas/MainWidget/GoogleIcon/GoogleBtn"));
            Assert.Equal(new[] { "Authenticate", "Authenticate" }, Social.Calls);
            Assert.False(KPlatformNew.LoginFlag);
        }

        [Fact]
        public void RestoreUnlocksZenOnlyWhenTheStoreOwnsIt()
        {
            Fly.Boot(5);
            OpenSettings();
            Button restore = SettingWidget.Instance.restoreButton;
            // The restore button is hidden but is invoked directly. When the store lacks Zen, the
            // loading indicator appears while the indicator neither shows nor blocks, and Zen
            // stays locked.
            Assert.False(restore.gameObject.activeSelf);
            restore.onClick.Invoke();
            Engine.Run(1);
            Assert.True(IndicatorWidget.Instance.loadingCG.alpha > 0f);
            Assert.False(IndicatorWidget.ShowFlag);
            Assert.False(Cg("Canvas/IndicatorWidget").blocksRaycasts);
            Assert.False(GameManager.ZenUnlockFlag);

            Platform.Billing.OwnForTest(KPlatformNew.ZenProductId);
            // Once Zen is owned, restore unlocks it before any frame runs.
            restore.onClick.Invoke();
            Assert.False(IndicatorWidget.ShowFlag);
            Assert.True(GameManager.ZenUnlockFlag);
            Assert.True(Fly.Click(S + "Shield"));
            // The Zen icon flashes after Settings closes, stops 6 s later and records that the
            // flash has been shown.
            Engine.Run(1.5f);
            Assert.True(Fly.Find("Canvas/MainWidget/ZenIcon/ZenFlash").activeSelf);
            Engine.Run(6f);
            Assert.False(Fly.Find("Canvas/MainWidget/ZenIcon/ZenFlash").activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("ZenBtnFlashData"));
            Assert.True(Fly.Click("Canvas/MainWidget/MusicIcon/MusicBtn"));
            Engine.Run(1);
            // All three music rows are active and interactable once Zen is owned.
            Transform rows = MusicWidget.Instance.content;
            Assert.Equal(3, rows.childCount);
            for (int i = 0; i < 3; i++)
                Assert.True(rows.GetChild(i).gameObject.activeSelf && rows.GetChild(i).GetComponentInChildren<CanvasGroup>(true).interactable);
        }

        [Fact]
        public void OneHueAlwaysStaysAndTintsComeFromEnabledHuesWithinBounds()
        {
            Fly.Boot(6);
            OpenColours();
            // Every hue but Blue is switched off; clicking Blue, now the last one, leaves it on.
            for (int i = 0; i < 8; i++)
                if (i != 5) Assert.True(Fly.Click(C + Hues[i]));
            Assert.True(Fly.Click(C + "Blue"));
            Assert.True(Fly.Find(C + "Blue").GetComponent<Toggle>().isOn);
            Assert.Equal(1 << 5, RenderManager.ColorEnable);
            Assert.True(Fly.Click(C + "Red"));
            Assert.Equal(1 << 5 | 1, RenderManager.ColorEnable);
            // Forty tints are drawn from Red and Blue: hue near 0 or 1, or between 0.55 and 0.7,
            // with saturation in 0.2–0.7 and value in 0.7–0.9, allowing 1e-3.
            for (int i = 0; i < 40; i++)
            {
                RenderManager.RechangeColor();
                Color.RGBToHSV(RenderManager.CurrColor, out float h, out float s, out float v);
                Assert.True(h < 0.05f || h > 0.95f || (h > 0.55f && h < 0.7f), "hue " + h);
                Assert.InRange(s, 0.2f - 1e-3f, 0.7f + 1e-3f);
                Assert.InRange(v, 0.7f - 1e-3f, 0.9f + 1e-3f);
            }
            // Once Blue is off, Red is the last hue and its click is refused.
            Assert.True(Fly.Click(C + "Blue"));
            Assert.Equal(1, RenderManager.ColorEnable);
            Assert.True(Fly.Click(C + "Red"));
            Assert.Equal(1, RenderManager.ColorEnable);
        }

        [Fact]
        public void RangeSlidersKeepTheirGap()
        {
            Fly.Boot(7);
            OpenColours();
            // The saturation maximum, dragged to 0, stops at 0.25, 0.05 above the minimum of 0.2.
            // Moving the minimum up then pushes the maximum along with the same gap.
            DragTo(C + "Saturation/MaxHandle", 0f);
            Assert.Equal(0.25f, RenderManager.SaturationHigh, 3);
            Assert.Equal(0.2f, RenderManager.SaturationLow, 3);
            DragTo(C + "Saturation/MinHandle", 0.6f);
            Assert.Equal(0.5f, RenderManager.SaturationLow, 3);
            Assert.Equal(0.55f, RenderManager.SaturationHigh, 3);
            // The value maximum, dragged to 0.3, lands at (0.3 − 0.5) × 400 = -80, and the minimum
            // is pushed down to -120 to keep its gap of 0.02.
            DragTo(C + "Value/MinHandle", 0.5f);
            DragTo(C + "Value/MaxHandle", 0.3f);
            Assert.Equal(0.76f, RenderManager.ValueHigh, 3);
            Assert.Equal(0.74f, RenderManager.ValueLow, 3);
            Assert.Equal(-80f, Fly.Find(C + "Value/MaxHandle").transform.localPosition.x, 2);
            Assert.Equal(-120f, Fly.Find(C + "Value/MinHandle").transform.localPosition.x, 2);
        }

        [Fact]
        public void LanguagesSetTheLabelFontSizes()
        {
            Fly.Boot(8);
            OpenSettings();
            // The Chinese languages and English use the larger font sizes: 23 for labels, 21 for
            // buttons and 33 for the hint, against 18, 17 and 25 for the other languages.
            foreach (var (name, code, big) in new[] { ("PortugueseBR", "pt-BR", false), ("Simplified", "zh-CN", true),
                         ("Russian", "ru", false), ("Traditional", "zh-TW", true), ("Ukrainian", "uk", false), ("English", "en-US", true) })
            {
                Assert.True(Fly.Click(S + "Languages/" + name));
                Assert.Equal(code, LocalizationManager.CurrentLanguageCode);
                foreach (string label in new[] { "Steering/Gyro", "YInverse", "Sensitivity", "Quality/High" })
                    Assert.Equal(big ? 23 : 18, FontSize(S + label));
                Assert.Equal(big ? 21 : 17, FontSize(S + "ColorSettingBtn"));
                Assert.Equal(big ? 21 : 17, FontSize(S + "RestoreBtn"));
                HintWidget.Instance.Open();
                Assert.Equal(big ? 33 : 25, FontSize("Canvas/HintWidget"));
            }
        }

        [Fact]
        public void RestoreCodes()
        {
            Fly.Boot(9);
            var got = new System.Collections.Generic.List<(int, object)>();
            // The callback gets code 1 while Zen is not owned, even when another product is. It
            // gets code 0 with every owned id once Zen is owned, and Zen stays locked through
            // these direct calls.
            KPlatformNew.RestoreProducts((code, ids) => got.Add((code, ids)));
            Platform.Billing.OwnForTest("other");
            KPlatformNew.RestoreProducts((code, ids) => got.Add((code, ids)));
            Platform.Billing.OwnForTest(KPlatformNew.ZenProductId);
            KPlatformNew.RestoreProducts((code, ids) => got.Add((code, ids)));
            Assert.Equal(new[] { 1, 1, 0 }, got.ConvertAll(g => g.Item1));
            Assert.Equal(new[] { "other", KPlatformNew.ZenProductId }, (string[])got[2].Item2);
            Assert.False(GameManager.ZenUnlockFlag);
        }
    }
}
