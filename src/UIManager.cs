/*
 * Keeps track of which top-level widget is showing in CurrWidget and switches widgets when the
 * game status changes or a shield is clicked. Awake subscribes to the game status, quality and
 * colour events and caches the Canvas and CanvasScaler. Start registers the swipe recognizer, fits
 * the scaler to the screen and may open the hint. ScalerAdjust sets the static conversion factors
 * that other code reads, and the voyage label is refreshed every frame. A pending new-theme unlock
 * delays the theme switch on a timer and blocks swipes that change the theme until it is done.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Weltavex
{
    public class UIManager : MonoBehaviour
    {
        // class functions //
        public void PostcardShieldClicked()
        {
            CurrWidget = WidgetEnum.main;
            BookWidget.Instance.Close();
            MainWidget.Instance.Open();
            NewUnlockedThemeCheck();
            PlaneController.Instance.CheckPlaneTexture();
        }

        public void SettingsCGHide()
        {
            CurrWidget = WidgetEnum.main;
            SettingWidget.Instance.Close();
            MainWidget.Instance.Open();
        }

        public void ZenShieldClicked()
        {
            CurrWidget = WidgetEnum.main;
            ZenWidget.Instance.Close();
            MainWidget.Instance.Open();
        }
        private void ColorChangeHandler(Color color, float duration)
        {
            Color fontColor = color;
            // The text keeps 60 % of the theme colour's alpha, so a fully opaque colour gives an
            // alpha of 0.6.
            fontColor.a = fontColor.a * 0.6f;
            voyageText.DOColor(fontColor, duration);

            Vector3 hsv = KUtils.RGBToHSV(color);
            // Hue is kept while value and saturation are scaled down. With the default factors, a
            // pure colour with S = 1 and V = 1 becomes S = 0.5 and V = 0.6 on the UI material.
            hsv.z = hsv.z * uiMatVFactor;
            hsv.y = hsv.y * uiMatSFactor;
            color = Color.HSVToRGB(hsv.x, hsv.y, hsv.z);

            uiMaterial.DOColor(color, "_TintColor", duration);
        }
        private void GameStatuesChangeHandler(GameManager.GameStatusEnum status)
        {
            switch (status)
            {
                case GameManager.GameStatusEnum.Idle:
                    MainWidget.Instance.Open();
                    CurrWidget = WidgetEnum.main;
                    NewUnlockedThemeCheck();
                    PlaneController.Instance.CheckPlaneTexture();
                    break;
                // Ending only closes the game widget. CurrWidget stays game until the Idle status
                // brings back the main widget.
                case GameManager.GameStatusEnum.Ending:
                    GameWidget.Instance.Close();
                    break;
                case GameManager.GameStatusEnum.Gaming:
                    MainWidget.Instance.Close();
                    GameWidget.Instance.Open();
                    CurrWidget = WidgetEnum.game;
                    break;
            }
        }
        private void NewUnlockedThemeCB(WSimpleBundle bundle)
        {
            RenderManager.ChangeTheme(PiecesManager.LastUnlockedTheme);
            // Clearing the flag here, after the theme change, lets SwipeCallback switch themes
            // again.
            PiecesManager.NewThemeUnlockFlag = false;
        }
        private void NewUnlockedThemeCheck()
        {
            if (PiecesManager.NewThemeUnlockFlag)
            {
                WTimerManager.AddTimer(3f, NewUnlockedThemeCB, this, true, 1, null, null);
            } 
        }
        private void QualityChangeHandler(KQuality.QualityEnum quality)
        {
            if (quality == KQuality.QualityEnum.High)
            {
                // High quality gives each shield the blur material tinted black. Any other quality
                // sets a null material, which makes the Image use its default UI material, and
                // applies shieldColor.
                for (int i = 0; i < shieldArr.Length; i++)
                {
                    shieldArr[i].material = blurMaterial;
                    shieldArr[i].color = Color.black;
                }
            }
            else
            {
                for (int i = 0; i < shieldArr.Length; i++)
                {
                    shieldArr[i].material = null;
                    shieldArr[i].color = shieldColor;
                }
            }
        }
        private void ScalerAdjust()
        {
            float h2wRatio = (float)Screen.height / Screen.width;
            // This is the reference aspect divided by the current one, so it is above 1 on screens
            // taller than the reference and below 1 on wider ones.
            RatioRatio = 0.5633803f / h2wRatio;
            
            // Height-to-width ratios below 0.563 shift the match toward height, and larger ratios
            // shift it toward width, with Lerp clamping k to 0..1. For example, 1920x1080 (0.5625)
            // gives about 0.5, 2400x1080 (0.45) gives k of about 1.8 and a match of 1, and
            // 1024x768 (0.75) gives k = 1 and a match of 0.
            if (h2wRatio < 0.563f)
            {
                float k = (0.563f - h2wRatio) / 0.063f;
                Scaler.matchWidthOrHeight = Mathf.Lerp(0.5f, 1f, k);
            }
            else
            {
                float k = (h2wRatio - 0.563f) / 0.187f;
                Scaler.matchWidthOrHeight = Mathf.Lerp(0.5f, 0f, k);
            }
            // Canvas.scaleFactor shows the new match only once the scaler next updates, so the
            // factor is worked out here from the new match, as the scaler's screen-size rule does.
            Vector2 reference = Scaler.referenceResolution;
            UIToScreenFactor = Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(Screen.width / reference.x, 2f),
                Mathf.Log(Screen.height / reference.y, 2f), Scaler.matchWidthOrHeight));
            ScreenToUIFactor = 1f / UIToScreenFactor;
            // For 1920x1080 this is log10(17.78) − 0.0005, which is about 1.25. It falls as the
            // screen gets narrower or moves away from the 0.563 ratio.
            ObjectOnUIScale = (Mathf.Log(10f * Screen.width / Screen.height, 10) - Mathf.Abs(h2wRatio - 0.563f));
        }

        /// <summary>
        /// A left swipe goes to the next theme and a right swipe to the previous one. Swipes count
        /// only on the main widget and only while no unlocked theme is waiting to be applied.
        /// </summary>
        private void SwipeCallback(WSwipeData data)
        {
            if (CurrWidget == UIManager.WidgetEnum.main)
            {
                if (!PiecesManager.NewThemeUnlockFlag)
                {
                    if (data.direction4 == WInputController.Direction4Enum.LEFT)
                    {
                        RenderManager.NextTheme();
                    }
                    else if (data.direction4 == WInputController.Direction4Enum.RIGHT)
                    {
                        RenderManager.PrevTheme();
                    }
                }
            }
        }

        public enum WidgetEnum
        {
            main,
            setting,
            postcard,
            game,
            zen,
            music,
            immersion
        }

        // class properties //
        public static WidgetEnum CurrWidget;
        public static UIManager Instance;
        public static Canvas Canvas;
        public static CanvasScaler Scaler;
        public static float RatioRatio;
        public static float ScreenToUIFactor;
        public static float UIToScreenFactor;
        public static float ObjectOnUIScale;
        /// <summary>
        /// Scale the value and saturation of the theme colour before it tints uiMaterial.
        /// </summary>
        public float uiMatVFactor = 0.6f;
        public float uiMatSFactor = 0.5f;

        // insepctors //
        public Material blurMaterial;
        public Button changeColorBtn;
        public Text debugText;
        public Image[] shieldArr;
        public Color shieldColor;
        public Material uiMaterial;
        public Text voyageText;

        // inherited functions //
        private void Awake()
        {
            Instance = this;
            // The handlers are subscribed in Awake so they are attached before any Start can raise
            // these events.
            GameManager.GameStatusChange += GameStatuesChangeHandler;
            KQuality.QualityChangeEvent += QualityChangeHandler;
            RenderManager.ColorChange += ColorChangeHandler;

            Canvas = GetComponent<Canvas>();
            Scaler = GetComponent<CanvasScaler>();
        }

        private void Start()
        {
            WSwipeRecognizer<WSwipeData>.Register(
                recognizeCallback: SwipeCallback, 
                touchMode: false, 
                autoReset: false, 
                fingersRequired: 1, 
                minimumDuration: 0f, 
                maximumDuration: float.MaxValue, 
                minimumMovement: 1, 
                isActive: false);

            ScalerAdjust();
            // A missing HintShowFlag key reads as 0, so the hint opens until something stores a
            // non-zero value.
            if (PlayerPrefs.GetInt("HintShowFlag", 0) == 0)
            {
                HintWidget.Instance.Open();
            }
        }
        private void Update()
        {
            if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming 
                || GameManager.CurrStatus == GameManager.GameStatusEnum.Ending) // game status
            {
                // Shows one decimal place, so a voyage of 12.34 displays as "12.3KM". The current
                // run's distance is shown while playing or ending, and the total distance
                // otherwise.
                voyageText.text = GameManager.SingleVoyage.ToString("F1") + "KM";
            }
            else
            {
                voyageText.text = GameManager.Voyage.ToString("F1") + "KM";
            }

            if(Application.isEditor)
            {
                // The editor's game view can be resized at any time, so the scaler is refitted
                // every frame there.
                ScalerAdjust();
            }
        }
    }
}
