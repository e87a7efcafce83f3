/*
 * Menu panel for the immersion game mode, with a start button, a shield that goes back to the main
 * menu, and a slide-in hint. The hint opens on its own during the first Open ever, tracked by the
 * ImmersionHint pref, and hides 4 s after showing. Two decorative lines keep rotating by random
 * amounts for as long as the object lives.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;


namespace Weltavex {
	public class ImmersionWidget : MonoBehaviour {
		public static ImmersionWidget Instance;
		public Button hintButton;
		public RectTransform hintBg;
		public Button startBtn;
		public Transform line1;
		public Transform line2;
		public float durationL = 5;
		public float durationH = 15;
		public float angleH = 90;

		CanvasGroup _cg;
		bool _hintShowFlag;
		Image _hintIcon;
		WTimerManager.Timer _hintTimer;
		Animator _startBtnAnim;
		float _angle1;
		float _angle2;

		public void Close() {
			_cg.DOFade(0, 0.5f);
			_cg.blocksRaycasts = false;
			AudioManager.PlayWidget();
			// The start button is reset to invisible and faded back in, so it reappears over 1 s
			// on the next visit.
			var cg = startBtn.GetComponent<CanvasGroup>();
			cg.alpha = 0;
			cg.DOFade(1, 1);
			HintHide();
		}

		public void Open() {
			_cg.DOFade(1, 0.5f);
			_cg.blocksRaycasts = true;
			AudioManager.PlayWidget();
			_startBtnAnim.Play("Idle");
			if (LocalizationManager.CurrentLanguageCode == "en-US" ||
				LocalizationManager.CurrentLanguageCode == "zh-CN" ||
				LocalizationManager.CurrentLanguageCode == "zh-TW") {
				hintBg.GetComponentInChildren<Text>().fontSize = 24;
				hintBg.GetComponentInChildren<Text>().lineSpacing = 1.5f;
			} else {
				hintBg.GetComponentInChildren<Text>().fontSize = 18;
				hintBg.GetComponentInChildren<Text>().lineSpacing = 1f;
			}
			if (PlayerPrefs.GetInt("ImmersionHint", 0) == 0) {
				HintShow();
				PlayerPrefs.SetInt("ImmersionHint", 1);
			}
		}

		void HintButtonClicked() {
			if (_hintShowFlag) {
				HintHide();
			} else {
				HintShow();
			}
		}

		void HintChange(float y, float alpha) {
			hintBg.DOKill(false);
			// Slides the hint background to y and changes the icon's alpha. Killing older tweens
			// first stops an earlier slide from finishing against the new one.
			hintBg.DOAnchorPosY(y, 1).SetEase(Ease.InOutCubic);
			_hintIcon.DOKill(false);
			Color iconColor = Color.white;
			iconColor.a = alpha;
			_hintIcon.DOColor(iconColor, 0.2f);
		}

		void HintHide() {
			HintChange(76, 0.7f);
			_hintShowFlag = false;
			// RemoveTimer takes the field by ref, so a later hide or show finds no stale timer.
			if (_hintTimer != null) {
				WTimerManager.RemoveTimer(ref _hintTimer);
			}
		}

		void HintHideDelay(WSimpleBundle bundle) {
			HintHide();
		}

		void HintShow() {
			HintChange(-97, 0.9f);
			_hintShowFlag = true;
			_hintTimer = WTimerManager.AddTimer(4, HintHideDelay, this);
		}

		void LineRotate() {
			LineRotate(line1, 1);
			LineRotate(line2, 2);
		}

		void LineRotate(Transform line, int index) {
			float angle = Random.Range(0, angleH);
			float lastAngle = 0;
			float otherAngle = 0;
			if (index == 1) {
				lastAngle = _angle2;
				otherAngle = _angle1;
			} else {
				lastAngle = _angle1;
				otherAngle = _angle2;
			}

			if (Mathf.Abs(Mathf.DeltaAngle(angle, lastAngle)) < 45) {
				angle += Random.Range(45, angleH);
			}

			if (index == 1) {
				_angle1 = angle + line.localEulerAngles.z;
			} else {
				_angle2 = angle + line.localEulerAngles.z;
			}

			// Each rotation adds to the current angle over a random time between durationL and
			// durationH. Its completion starts the next one, so the loop never ends.
			line.DOLocalRotate(Vector3.back * angle, Random.Range(durationL, durationH), RotateMode.LocalAxisAdd).SetEase(Ease.InOutQuad).OnComplete(() => {
				var bundle = new WSimpleBundle();
				bundle.SetInt("line", index);
				LineRotate(line, index);
			});
		}

		void ShieldClicked() {
			// Switches UIManager back to the main widget before swapping panels.
			UIManager.CurrWidget = UIManager.WidgetEnum.main;
			Close();
			MainWidget.Instance.Open();
		}

		void StartBtnClicked() {
			_startBtnAnim.Play("Click");
			Close();
			// The theme is set before the game starts in immersion mode.
			RenderManager.ChangeTheme(GameManager.ThemeEnum.Immersion);
			GameManager.Game(GameManager.GameTypeEnum.Immersion);
		}

		void Start() {
			Instance = this;
			_cg = GetComponent<CanvasGroup>();
			hintButton.onClick.AddListener(HintButtonClicked);
			_hintIcon = hintButton.GetComponent<Image>();
			_startBtnAnim = startBtn.GetComponentInChildren<Animator>();
			startBtn.onClick.AddListener(StartBtnClicked);
			transform.Find("Shield").GetComponent<Button>().onClick.AddListener(ShieldClicked);
			LineRotate();
		}

	}
}
