using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Weltavex {
	/// <summary>
	/// Start screen of Zen flights, which spawn no obstacles. Its start button stays
	/// non-interactable until Zen is unlocked. UIManager.ZenShieldClicked closes it.
	/// </summary>
	public class ZenWidget : MonoBehaviour {
		public Button startBtn;

		CanvasGroup _cg;

		public static ZenWidget Instance;

		public void Open() {
			_cg.DOFade(1, 0.5f);
			_cg.blocksRaycasts = true;
			startBtn.interactable = GameManager.ZenUnlockFlag;
			AudioManager.PlayWidget();
		}

		public void Close() {
			_cg.DOFade(0, 0.5f);
			_cg.blocksRaycasts = false;
			AudioManager.PlayWidget();
		}

		void StartBtnClicked() {
			if (GameManager.ZenUnlockFlag) {
				GameManager.Game(GameManager.GameTypeEnum.Zen);
				Close();
			}
		}

		void Awake() {
			Instance = this;
			_cg = GetComponent<CanvasGroup>();
		}

		void Start() {
			startBtn.onClick.AddListener(StartBtnClicked);
		}
	}
}
