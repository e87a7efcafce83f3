/*
 * Shows a one-off hint panel that cannot be dismissed until stayDuration seconds of real time have
 * passed since Open. Once dismissed, it stores HintShowFlag in PlayerPrefs.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;


namespace Weltavex {
	public class HintWidget : MonoBehaviour {

		public float stayDuration = 2;

		CanvasGroup _cg;
		float _openTS;

		public void Close() {
			if (Time.realtimeSinceStartup - _openTS > stayDuration) {
				_cg.DOFade(0, 0.5f);
				_cg.blocksRaycasts = false;
				// Removing the listener here keeps the next Open from adding a second Close
				// handler.
				GetComponentInChildren<Button>().onClick.RemoveAllListeners();
				PlayerPrefs.SetInt("HintShowFlag", 1);
			}
		}

		public void Open() {
			_cg.DOFade(1, 0.5f);
			_cg.blocksRaycasts = true;
			_openTS = Time.realtimeSinceStartup;
			GetComponentInChildren<Button>().onClick.AddListener(Close);
			if (LocalizationManager.CurrentLanguageCode != "en-US"
				&& LocalizationManager.CurrentLanguageCode != "zh-CN"
				&& LocalizationManager.CurrentLanguageCode != "zh-TW") {
				// The three listed languages get the larger font.
				_cg.GetComponentInChildren<Text>().fontSize = 25;
			} else {
				_cg.GetComponentInChildren<Text>().fontSize = 33;
			}
		}

		public static HintWidget Instance;

		private void Awake() {
			Instance = this;
			_cg = GetComponent<CanvasGroup>();
		}

	}
}
