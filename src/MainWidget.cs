/*
 * Main menu panel that fades itself in and out through its CanvasGroup, sends each menu button to
 * another widget, and keeps the book icon, piece count and Zen button in step with PiecesManager.
 * Start caches components, wires every button and subscribes to RenderManager.ThemeChange, so Open
 * must not run before Start. Open refreshes the book icon and the Zen button and decides whether
 * to show the guide. Most menu handlers check for the Idle status, set UIManager.CurrWidget, open
 * the target widget's Instance and then Close this panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Weltavex
{
	public class MainWidget : MonoBehaviour
	{
		public Button startBtn;
		public GameObject bookIconBg;
        public ParticleSystem bookParticle;
        public Transform bookModel;
		public Text pieceCountText;
        public float iconBgAlpha = 0.25f;
        public GameObject zenIconBg;
		public GameObject immersionIconBg;
		public GameObject googleIconBg;
		public Button settingsBtn;
        public GameObject guideBtn;
		public Camera uiCamera;
		public RectTransform lAnchor;
		public RectTransform rAnchor;

		public static MainWidget Instance;
		public static bool UnlockShowFlag;

		Image _bookIconImage;
		CanvasGroup _cg;
		Animator _startBtnAnim;

        public Button MusicBtn;

		bool _guideFlag;
		Animator _guideAnimator;

		/// <summary>
		/// Instance is set in Awake, which runs before any Start, so other components can reach
		/// this panel from their own Start.
		/// </summary>
		void Awake() {
            Instance = this;
		}

		void Start() {
			// Open, Close and StartClicked use these cached references, so they depend on Start
			// having run.
			_startBtnAnim = startBtn.GetComponentInChildren<Animator>();
			_cg = GetComponent<CanvasGroup>();

			// Each theme change refreshes the book icon and dismisses the guide for good, through
			// ThemeChangeHandler.
			RenderManager.ThemeChange += ThemeChangeHandler;

			bookIconBg.GetComponentInChildren<Button>().onClick.AddListener(PostcardBtnClicked);
			settingsBtn.onClick.AddListener(SettingsClicked);
            startBtn.onClick.AddListener(StartClicked);
			// The first child of bookIconBg must hold an Image; PostcardBtnRefresh places the 3D
			// book model from its position.
			_bookIconImage = bookIconBg.transform.GetChild(0).GetComponent<Image>();
			zenIconBg.GetComponentInChildren<Button>().onClick.AddListener(ZenClicked);
			immersionIconBg.GetComponentInChildren<Button>().onClick.AddListener(ImmersionBtnClicked);
			googleIconBg.GetComponentInChildren<Button>().onClick.AddListener(GoogleBtnClicked);
			MusicBtn.onClick.AddListener(MusicBtnClicked);


			_guideAnimator = guideBtn.GetComponent<Animator>();

			// A stored 1 means the Zen flash has already finished once, so ZenBtnRefresh will not
			// start it again.
			_zenBtnFlashData = PlayerPrefs.GetInt("ZenBtnFlashData", 0) == 1;
			googleIconBg.SetActive(true);
			// These fixed anchored positions replace whatever layout the scene had for these
			// icons.
			zenIconBg.GetComponent<RectTransform>().anchoredPosition = new Vector2(-297, 201);
			immersionIconBg.GetComponent<RectTransform>().anchoredPosition = new Vector2(-403, 201);
			settingsBtn.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-132, 197);  
            MusicBtn.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-206, 197);  
		}

		public void Open() {
			_cg.DOFade(1, 0.5f);
			_cg.blocksRaycasts = true;
			_startBtnAnim.Play("Idle");
			PostcardBtnRefresh();
			ZenBtnRefresh();
			
			//Guide Flag Check：只会在解锁瞬间的显示中出现
			_guideFlag = PiecesManager.LastUnlockedTheme > 0 && PlayerPrefs.GetInt("MainGuideFlag", 0) == 0;
			// The guide is shown only after a theme has been unlocked and before MainGuideFlag is
			// saved as 1 by ThemeChangeHandler.
			if (_guideFlag) {
				guideBtn.SetActive(true);
				_guideAnimator.Play("Guide");
			}

			immersionIconBg.SetActive(PiecesManager.HavePiece());
		}

		public void Close() {
			_cg.DOFade(0, 0.5f);
			_cg.blocksRaycasts = false;
            // Stop alone leaves particles already emitted on screen; Clear removes them as the
            // panel fades out.
            bookParticle.Stop();
            bookParticle.Clear();
		}

		public RectTransform zenBtnForShow;
		bool _zenBtnFlashFlag;

		bool _zenBtnFlashData;

		/// <summary>
		/// Runs as a two-pass flash: each pass resets the overlay to full alpha and scale 1, then
		/// grows it to 1.7 while fading it to 0 over 2 seconds. The first pass sets
		/// _zenBtnFlashFlag and schedules a second pass through WTimerManager; the second pass
		/// hides the overlay and saves ZenBtnFlashData as 1.
		/// </summary>
		void ZenBtnFlash(WSimpleBundle sb) {
			var img = zenBtnForShow.GetComponent<Image>();
			var imgColor = img.color;
			img.color = new Color(imgColor.r, imgColor.g, imgColor.b, 1f);

			zenBtnForShow.localScale = Vector3.one;

			zenBtnForShow.DOScale(1.7f, 2f);
			var tweener = img.DOFade(0f, 2f);
			if (!_zenBtnFlashFlag) {
				_zenBtnFlashFlag = true;
				tweener.OnComplete(() => {
					WTimerManager.AddTimer(1, ZenBtnFlash, this);
				});
			}
			else {
				tweener.OnComplete(() => {
					zenBtnForShow.gameObject.SetActive(false);
					_zenBtnFlashData = true;
					PlayerPrefs.SetInt("ZenBtnFlashData", 1);
				});
			}
		}

		public void ZenBtnRefresh() {
			zenIconBg.SetActive(true);
			// The flash starts only when UnlockShowFlag has been set and the flash has not been
			// saved as finished.
			if (UnlockShowFlag && !_zenBtnFlashData) {
				zenBtnForShow.gameObject.SetActive(true);
				WTimerManager.AddTimer(1, ZenBtnFlash, this);
			}
		}

		public void PostcardBtnRefresh() {
			bookIconBg.SetActive(PiecesManager.HavePiece());
			bookParticle.transform.localScale = Vector3.one * 0.8f * UIManager.ObjectOnUIScale;
            // Particles play while PiecesManager.HaveUnreadPiece returns something
            // KUtils.IsNullOrEmpty rejects, and stop otherwise.
            if (!KUtils.IsNullOrEmpty(PiecesManager.HaveUnreadPiece())) {
                bookParticle.Play();
            }
            else {
                bookParticle.Stop();
            }
			// With 3 unlocked of 20 pieces this yields the rich text "<size=40>3</size>/20", which
			// enlarges the unlocked count.
			pieceCountText.text = "<size=40>" + PiecesManager.UnlockedPieceCount + "</size>" + "/" + PiecesManager.PieceCount;

			//Translate the BookIcon's position from UI local to UI3D local.
			Vector3 uiScreenPosition = Camera.main.WorldToScreenPoint(_bookIconImage.transform.position);
			Vector3 ui3dWorldPosition = Vector3.zero;
			// The screen point is projected back onto the plane of the icon's rect using
			// Camera.main. The boolean result is ignored, so the model is placed at whatever
			// position comes out.
			RectTransformUtility.ScreenPointToWorldPointInRectangle(_bookIconImage.rectTransform, uiScreenPosition, Camera.main, out ui3dWorldPosition);
			bookModel.position = ui3dWorldPosition;
			bookModel.localScale = Vector3.one * 0.8f * UIManager.ObjectOnUIScale;
		}

		void SettingsClicked() {
			// Menu buttons act only while the game is in the Idle status, so clicks during play or
			// a transition are ignored.
			if (GameManager.CurrStatus == GameManager.GameStatusEnum.Idle) {
				UIManager.CurrWidget = UIManager.WidgetEnum.setting;
				SettingWidget.Instance.Open();
				Close();
			}
		}

		/// <summary>
		/// Unlike the other menu handlers, this one does not check the game status.
		/// </summary>
		void ImmersionBtnClicked() {
			UIManager.CurrWidget = UIManager.WidgetEnum.immersion;
			ImmersionWidget.Instance.Open();
			Close();
		}

		/// <summary>
		/// Shows achievements when KPlatformNew reports a login; otherwise it starts a login with a
		/// null argument.
		/// </summary>
		void GoogleBtnClicked() {
			if (KPlatformNew.LoginFlag) {
				KPlatformNew.ShowAchievements();
			}
			else {
				KPlatformNew.Login(null);
			}
		}

		void MusicBtnClicked() {
			if (GameManager.CurrStatus == GameManager.GameStatusEnum.Idle) {
				UIManager.CurrWidget = UIManager.WidgetEnum.music;
				MusicWidget.Instance.Open();
				Close();
			}
		}

		void PostcardBtnClicked() {
			if (GameManager.CurrStatus == GameManager.GameStatusEnum.Idle) {
				UIManager.CurrWidget = UIManager.WidgetEnum.postcard;
				BookWidget.Instance.Open();
				Close();
			}
		}

		void QuestionnaireClicked() {
			Application.OpenURL("http://www.sojump.com/jq/11606821.aspx");
		}

		/// <summary>
		/// Starting a game plays the button's Click animation and leaves the panel open.
		/// </summary>
		void StartClicked() {
			if (GameManager.CurrStatus == GameManager.GameStatusEnum.Idle) {
				_startBtnAnim.Play("Click");
				GameManager.Game(GameManager.GameTypeEnum.Normal);
                AudioManager.PlayStart();
			}
		}

		void ZenClicked() {
			if (GameManager.CurrStatus == GameManager.GameStatusEnum.Idle) {
				UIManager.CurrWidget = UIManager.WidgetEnum.zen;
				ZenWidget.Instance.Open();
				Close();
			}
		}

		/// <summary>
		/// After refreshing the book icon, the guide, if it is showing, is hidden and MainGuideFlag
		/// is saved, so Open never shows it again.
		/// </summary>
		void ThemeChangeHandler(GameManager.ThemeEnum theme) {
			PostcardBtnRefresh();
		
            if (_guideFlag) {
                guideBtn.gameObject.SetActive(false);
                _guideFlag = false;
                PlayerPrefs.SetInt("MainGuideFlag", 1);
            }
		}
	}
}
