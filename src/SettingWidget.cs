/*
 * Runs the settings panel, which shows and edits the language, input mode, Y inversion,
 * sensitivity and render quality held by static managers such as LocalizationManager, InputManager
 * and KQuality. Start sets the singleton, caches the CanvasGroup and wires every control to a
 * handler, so Start must run before Open or Close. Open fades the panel in and copies each current
 * value into its control. Setting a Toggle's isOn through code raises onValueChanged when the
 * value changes, so Open can run the matching handler, which writes the same value back. Language
 * changes also resize the label fonts, because the panel uses a larger pair of sizes for English
 * and both Chinese scripts than for Portuguese, Russian and Ukrainian.
 */
using UnityEngine;
using I2.Loc;
using DG.Tweening;
using UnityEngine.UI;

namespace Weltavex
{
    public class SettingWidget : MonoBehaviour
    {
        // class variables //
        private CanvasGroup _cg;

        // class properties //
        public static SettingWidget Instance;

        // insepctors //
        public GameObject languages;
        public Toggle englishToggle;
        public Toggle simpleToggle;
        public Toggle traditionalToggle;
        public Toggle portuguesBRToggle;
        public Toggle russianToggle;
        public Toggle ukrainianToggle;
        public Toggle touchToggle;      
        public Toggle secureTouchToggle;
        public Toggle gyroToggle;
        public Toggle yInverseToggle;
        public Slider sensitivitySlider;
        public Toggle performanceToggle;
        public Toggle qualityToggle;
        public Button colorSettingButton;
        public Button restoreButton;
        public Button aboutButton;
        public Button helpButton;
        public Text versionText;

        /// <summary>
        /// The first value of each pair goes to the option labels and the second to the
        /// colour-setting and restore button labels. The Default pair (23 and 21) is used for
        /// en-US, zh-CN and zh-TW, and the Other pair (18 and 17) for pt-BR, ru and uk.
        /// </summary>
        public int fontSizeDefault1 = 23;
        public int fontSizeDefault2 = 21;
        public int fontSizeOther1 = 18;
        public int fontSizeOther2 = 17;

        public void Close()
        {
            _cg.DOFade(0f, 0.5f);
            // Clicks stop being caught at once, while the fade still runs for half a second, so
            // input reaches whatever lies below during the fade.
            _cg.blocksRaycasts = false;
            AudioManager.PlayWidget();
        }

        public void Open()
        {
            _cg.DOFade(1f, 0.5f);
            _cg.blocksRaycasts = true;

            yInverseToggle.isOn = InputManager.YInverse;

            AdjustLanguage();

          
            // Only Gyro and Touch are handled. Any other input type leaves all three input toggles
            // as they were. Touch picks the secure or the plain touch toggle from SecureTouchFlag.
            switch (InputManager.InputType)
            {
                case InputManager.inputTypeEnum.Gyro:
                    gyroToggle.isOn = true;
                    break;
                case InputManager.inputTypeEnum.Touch:
                    if (InputManager.SecureTouchFlag)
                    {
                        secureTouchToggle.isOn = true;
                    }
                    else
                    {
                        touchToggle.isOn = true;
                    }
                    break;
            }

            InputGroupRefresh(InputManager.InputType);

            // Any quality other than High marks the performance toggle.
            if (KQuality.Quality == KQuality.QualityEnum.High)//Quality
            {
                qualityToggle.isOn = true;
            }
            else
            {
                performanceToggle.isOn = true;
            }

            sensitivitySlider.value = InputManager.Sensitivity;
            AudioManager.PlayWidget();
        }

        // class functions //
        private void AdjustLanguage()
        {
            // A language code outside these six cases leaves every language toggle and every font
            // size unchanged.
            switch (LocalizationManager.CurrentLanguageCode)
            {
                case "en-US":
                    englishToggle.isOn = true;
                    ChangeFontSize(fontSizeDefault1, fontSizeDefault2);
                    break;
                case "zh-CN":
                    simpleToggle.isOn = true;
                    ChangeFontSize(fontSizeDefault1, fontSizeDefault2);
                    break;
                case "zh-TW":
                    traditionalToggle.isOn = true;
                    ChangeFontSize(fontSizeDefault1, fontSizeDefault2);
                    break;
                case "pt-BR":
                    portuguesBRToggle.isOn = true;
                    ChangeFontSize(fontSizeOther1, fontSizeOther2);
                    break;
                case "ru":
                    russianToggle.isOn = true;
                    ChangeFontSize(fontSizeOther1, fontSizeOther2);
                    break;
                case "uk":
                    ukrainianToggle.isOn = true;
                    ChangeFontSize(fontSizeOther1, fontSizeOther2);
                    break;
            }
        }
        private void AboutClicked()
        {
            GameManager.Game(GameManager.GameTypeEnum.About);
            Close();
        }
        /// <summary>
        /// Sets the size on the first Text found under each control. The restore button uses the
        /// includeInactive overload because Start hides that button, and the plain lookup skips
        /// inactive objects.
        /// </summary>
        private void ChangeFontSize(int size1,int size2)
        {
            gyroToggle.GetComponentInChildren<Text>().fontSize = size1;
            secureTouchToggle.GetComponentInChildren<Text>().fontSize = size1;
            touchToggle.GetComponentInChildren<Text>().fontSize = size1;
            yInverseToggle.GetComponentInChildren<Text>().fontSize = size1;
            sensitivitySlider.GetComponentInChildren<Text>().fontSize = size1;
            qualityToggle.GetComponentInChildren<Text>().fontSize = size1;
            performanceToggle.GetComponentInChildren<Text>().fontSize = size1;
            colorSettingButton.GetComponentInChildren<Text>().fontSize = size2;
            restoreButton.GetComponentInChildren<Text>(true).fontSize = size2;
        }
        private void ColorSettingClicked()
        {
            ColorSettingWidget.Instance.Open();
        }
        /// <summary>
        /// The language, quality and input handlers act only on the true event, so the false event
        /// for a toggle being turned off changes nothing. Only the toggle being turned on applies
        /// its value.
        /// </summary>
        private void EnglishChecked(bool check)
        {
            if (check)
            {
                LocalizationManager.CurrentLanguageCode = "en-US";
                AudioManager.PlayButtonTurn(true);
                ChangeFontSize(fontSizeDefault1, fontSizeDefault2);
            }
        }
        private void GyroChecked(bool check)
        {
            if(check)
            {
                InputManager.InputType = InputManager.inputTypeEnum.Gyro;
                InputGroupRefresh(InputManager.InputType);
                AudioManager.PlayButtonTurn(true);
            }
        }
        private void HelpClicked()
        {
            Close();
            GameManager.Game(GameManager.GameTypeEnum.TouchGuide);
        }
        /// <summary>
        /// The parameter is not read, and the help button follows InputManager.InputType directly.
        /// Outside the editor the gyro toggle is hidden on devices without a gyroscope. In the
        /// editor it keeps its scene state.
        /// </summary>
        private void InputGroupRefresh(InputManager.inputTypeEnum input)
        {
            if (!Application.isEditor)
                gyroToggle.gameObject.SetActive(SystemInfo.supportsGyroscope);
      
            // The help button is shown for both plain and secure touch, because both of their
            // handlers set the input type to Touch.
            helpButton.gameObject.SetActive(InputManager.InputType == InputManager.inputTypeEnum.Touch);
        }
        private void PerformanceChecked(bool check)
        {
            if (check)
            {
                KQuality.Quality = KQuality.QualityEnum.Low;
                AudioManager.PlayButtonTurn(true);
            }
        }
        private void PortugueBRChecked(bool check)
        {
            if (check)
            {
                LocalizationManager.CurrentLanguageCode = "pt-BR";
                AudioManager.PlayButtonTurn(true);
                ChangeFontSize(fontSizeOther1, fontSizeOther2);
            }
        }
        private void QualityChecked(bool check)
        {
            if (check)
            {
                KQuality.Quality = KQuality.QualityEnum.High;
                AudioManager.PlayButtonTurn(true);
            }
        }
        private void RestoreClicked()
        {
            IndicatorWidget.Instance.Open();
            // The busy indicator stays open until RestoreClickedCB runs, so it depends on
            // RestoreProducts always calling back.
            KPlatformNew.RestoreProducts(RestoreClickedCB);
        }
        private void RestoreClickedCB(int code, object obj)
        {
            IndicatorWidget.Instance.Close();
            // Only code 0 sets the zen unlock flag. Any other code only closes the indicator and
            // leaves the flag as it was.
            if (code == 0)
            {
                GameManager.ZenUnlockFlag = true;
            }
        }
        private void RussianChecked(bool check)
        {
            if (check)
            {
                LocalizationManager.CurrentLanguageCode = "ru";
                AudioManager.PlayButtonTurn(true);
                ChangeFontSize(fontSizeOther1, fontSizeOther2);
            }
        }
        private void SecureTouchChecked(bool check)
        {
            if(check)
            {
                InputManager.InputType = InputManager.inputTypeEnum.Touch;
                InputManager.SecureTouchFlag = true;
                InputGroupRefresh(InputManager.InputType);
                AudioManager.PlayButtonTurn(true);
            }
        }
        private void SensitivityChanged(float value)
        {
            // The slider value is stored as given, so its range comes from the slider's own min
            // and max.
            InputManager.Sensitivity = value;
        }
        private void SimpleChecked(bool check)
        {
            if (check)
            {
                LocalizationManager.CurrentLanguageCode = "zh-CN";
                AudioManager.PlayButtonTurn(true);
                ChangeFontSize(fontSizeDefault1, fontSizeDefault2);
            }
        }
        private void TouchChecked(bool check)
        {
            if (check)
            {
                InputManager.InputType = InputManager.inputTypeEnum.Touch;
                InputManager.SecureTouchFlag = false;
                InputGroupRefresh(InputManager.InputType);
                AudioManager.PlayButtonTurn(true);
            }
        }
        private void TranditionalChecked(bool check)
        {
            if (check)
            {
                LocalizationManager.CurrentLanguageCode = "zh-TW";
                AudioManager.PlayButtonTurn(true);
                ChangeFontSize(fontSizeDefault1, fontSizeDefault2);
            }
        }
        private void UkrianianChecked(bool check)
        {
            if (check)
            {
                LocalizationManager.CurrentLanguageCode = "uk";
                AudioManager.PlayButtonTurn(true);
                ChangeFontSize(fontSizeOther1, fontSizeOther2);
            }
        }
        private void YInverseChanged(bool check)
        {
            // Unlike the toggle handlers, this one applies both states. The sound is told whether
            // the toggle went on or off.
            InputManager.YInverse = check;
            AudioManager.PlayButtonTurn(check);
        }

        // inherited functions //
        private void Start()
        {
            Instance = this;
            _cg = GetComponent<CanvasGroup>();

            englishToggle.onValueChanged.AddListener(EnglishChecked);
            simpleToggle.onValueChanged.AddListener(SimpleChecked);
            traditionalToggle.onValueChanged.AddListener(TranditionalChecked);
            portuguesBRToggle.onValueChanged.AddListener(PortugueBRChecked);
            russianToggle.onValueChanged.AddListener(RussianChecked);
            ukrainianToggle.onValueChanged.AddListener(UkrianianChecked);

            gyroToggle.onValueChanged.AddListener(GyroChecked);
            touchToggle.onValueChanged.AddListener(TouchChecked);
            secureTouchToggle.onValueChanged.AddListener(SecureTouchChecked);

            yInverseToggle.onValueChanged.AddListener(YInverseChanged);
            sensitivitySlider.onValueChanged.AddListener(SensitivityChanged);

            performanceToggle.onValueChanged.AddListener(PerformanceChecked);
            qualityToggle.onValueChanged.AddListener(QualityChecked);

            colorSettingButton.onClick.AddListener(ColorSettingClicked);
            aboutButton.onClick.AddListener(AboutClicked);
            helpButton.onClick.AddListener(HelpClicked);
            restoreButton.onClick.AddListener(RestoreClicked);

            // The restore button starts hidden, and nothing in this class shows it again.
            restoreButton.gameObject.SetActive(false);
            // For example, a version of 1.2 displays as "v1.2".
            versionText.text = "v" + GameManager.Instance.version;
        }
    }
}
