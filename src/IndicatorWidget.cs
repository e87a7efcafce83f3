using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Weltavex {
	/// <summary>
	/// Loading overlay with a pulsing indicator; one instance is reached through Instance, set in
	/// Start, so Open and Close before Start find no CanvasGroup.
	/// </summary>
	public class IndicatorWidget : MonoBehaviour {
		public CanvasGroup loadingCG;
		public float fadeInDuration = 1f;
		public float fadeOutDuration = 1f;
		public float hideDuration = 1.0f;
		public Ease fadeInEase;
		public Ease fadeOutEase;

		CanvasGroup _cg;
		Sequence _seq;

		public static IndicatorWidget Instance;
		static bool _ShowFlag;

		public static bool ShowFlag {
			get {
				return _ShowFlag;
			}
		}

		public void Close() {
			_cg.DOFade(0, 0.5f);
			_cg.blocksRaycasts = false;
			_ShowFlag = false;
		}

		public void Open() {
			_cg.DOFade(1, 0.5f);
			_cg.blocksRaycasts = true;
			// A started sequence takes no new steps, so each Open ends the last pulse and builds
			// the looping fade-in, fade-out and pause afresh.
			if (_seq != null) {
				_seq.Kill();
			}
			_seq = DOTween.Sequence();
			loadingCG.DOKill();
			_seq.Append(loadingCG.DOFade(1, fadeInDuration).SetEase(fadeInEase));
			_seq.Append(loadingCG.DOFade(0, fadeOutDuration).SetEase(fadeOutEase));
			_seq.AppendInterval(hideDuration);
			_seq.SetLoops(-1).Play();
			_ShowFlag = true;
		}

		void Start () {
            Instance = this;
			_cg = GetComponent<CanvasGroup>();
		}
	}
}
