/*
 * Lets the player choose which of eight hue groups are enabled and the saturation and value
 * ranges, writing each change straight into static RenderManager settings. Each toggle handler
 * forwards to ColorChecked with its bit index, and the two MinMaxSliders report their ends through
 * events. Start runs Refresh before subscribing, so the initial sync from RenderManager does not
 * fire any handler. Open and Close fade the panel and switch its raycast blocking.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;


namespace Weltavex {
	public class ColorSettingWidget : MonoBehaviour {

		public Toggle redToggle;
		public Toggle orangeToggle;
		public Toggle yellowToggle;
		public Toggle greenToggle;
		public Toggle cyanToggle;
		public Toggle blueToggle;
		public Toggle purpleToggle;
		public Toggle whiteToggle;

		public MinMaxSlider saturationSlider;
		public MinMaxSlider valueSlider;

		CanvasGroup _cg;

		public void Close() {
			_cg.DOFade(0, 0.5f);
			_cg.blocksRaycasts = false;
			AudioManager.PlayWidget();
		}

		/// <summary>
		/// Keeps at least one color on: when RenderManager.CurrColorArr holds one entry and this
		/// toggle is being unchecked, the toggle is flipped back. That flip raises onValueChanged
		/// again with check true, which takes the else branch and sets a bit that is already set.
		/// Otherwise bit index of ColorEnable is set or cleared; for example green uses index 3,
		/// mask 8.
		/// </summary>
		void ColorChecked(bool check, int index, Toggle toggle) {
			if (RenderManager.CurrColorArr.Count == 1 && !check) {
				toggle.isOn = !toggle.isOn;
			} else {
				if (check) {
					RenderManager.ColorEnable |= 1 << index;
				} else {
					RenderManager.ColorEnable &= ~(1 << index);
				}
				ToggleRefresh(toggle);
			}
			AudioManager.PlayButtonTurn(toggle.isOn);
		}

		void RedChecked(bool check) {
			ColorChecked(check, 0, redToggle);
		}

		void OrangeChecked(bool check) {
			ColorChecked(check, 1, orangeToggle);
		}

		void YellowChecked(bool check) {
			ColorChecked(check, 2, yellowToggle);
		}

		void GreenChecked(bool check) {
			ColorChecked(check, 3, greenToggle);
		}

		void CyanChecked(bool check) {
			ColorChecked(check, 4, cyanToggle);
		}

		void BlueChecked(bool check) {
			ColorChecked(check, 5, blueToggle);
		}

		void PurpleChecked(bool check) {
			ColorChecked(check, 6, purpleToggle);
		}

		void WhiteChecked(bool check) {
			ColorChecked(check, 7, whiteToggle);
		}

		/// <summary>
		/// Slider values run from 0 to 1 and are passed to KUtils.CalValueByLimit together with the
		/// 0.2 to 0.7 saturation limits before being stored. Refresh passes the same limits in
		/// reverse order to go back to slider units.
		/// </summary>
		void SaturationMinChanged(float value) {
			value = KUtils.CalValueByLimit(value, 0, 1, 0.2f, 0.7f);
			RenderManager.SaturationLow = value;
		}

		void SaturationMaxChanged(float value) {
			value = KUtils.CalValueByLimit(value, 0, 1, 0.2f, 0.7f);
			RenderManager.SaturationHigh = value;
		}

		void ToggleRefresh(Toggle toggle) {
			var cg = toggle.GetComponent<CanvasGroup>();
			// Stops any running fade so quick toggling cannot leave an older tween that finishes
			// at the wrong alpha. A toggle that is on fades to 1, and one that is off fades to
			// 0.6.
			cg.DOKill(false);
			if (toggle.isOn) {
				cg.DOFade(1, 0.2f);
			} else {
				cg.DOFade(0.6f, 0.2f);
			}
		}

		void ValueMinChanged(float value) {
			// Same scheme as saturation, but with limits from 0.7 to 0.9.
			value = KUtils.CalValueByLimit(value, 0, 1, 0.7f, 0.9f);
			RenderManager.ValueLow = value;
		}

		void ValueMaxChanged(float value) {
			value = KUtils.CalValueByLimit(value, 0, 1, 0.7f, 0.9f);
			RenderManager.ValueHigh = value;
		}

		public void Open() {
			_cg.DOFade(1, 0.5f);
			_cg.blocksRaycasts = true;
			AudioManager.PlayWidget();
		}

		void Refresh() {
			// Each toggle is on only when its own bit of ColorEnable is set. Setting isOn here
			// raises no handler only because Start subscribes after this call.
			redToggle.isOn = (RenderManager.ColorEnable & 1 << 0) == 1 << 0;
			ToggleRefresh(redToggle);
			orangeToggle.isOn = (RenderManager.ColorEnable & 1 << 1) == 1 << 1;
			ToggleRefresh(orangeToggle);
			yellowToggle.isOn = (RenderManager.ColorEnable & 1 << 2) == 1 << 2;
			ToggleRefresh(yellowToggle);
			greenToggle.isOn = (RenderManager.ColorEnable & 1 << 3) == 1 << 3;
			ToggleRefresh(greenToggle);
			cyanToggle.isOn = (RenderManager.ColorEnable & 1 << 4) == 1 << 4;
			ToggleRefresh(cyanToggle);
			blueToggle.isOn = (RenderManager.ColorEnable & 1 << 5) == 1 << 5;
			ToggleRefresh(blueToggle);
			purpleToggle.isOn = (RenderManager.ColorEnable & 1 << 6) == 1 << 6;
			ToggleRefresh(purpleToggle);
			whiteToggle.isOn = (RenderManager.ColorEnable & 1 << 7) == 1 << 7;
			ToggleRefresh(whiteToggle);

			float sLow = KUtils.CalValueByLimit(RenderManager.SaturationLow, 0.2f, 0.7f, 0, 1);
			float sHigh = KUtils.CalValueByLimit(RenderManager.SaturationHigh, 0.2f, 0.7f, 0, 1);
			saturationSlider.SetValue(sLow, sHigh);
			float vLow = KUtils.CalValueByLimit(RenderManager.ValueLow, 0.7f, 0.9f, 0, 1);
			float vHigh = KUtils.CalValueByLimit(RenderManager.ValueHigh, 0.7f, 0.9f, 0, 1);
			valueSlider.SetValue(vLow, vHigh);
		}

		public static ColorSettingWidget Instance;

		void Start() {
			Instance = this;
			_cg = GetComponent<CanvasGroup>();

			// The first child must carry the Button that closes the panel.
			transform.GetChild(0).GetComponent<Button>().onClick.AddListener(Close);

			Refresh();
			redToggle.onValueChanged.AddListener(RedChecked);
			orangeToggle.onValueChanged.AddListener(OrangeChecked);
			yellowToggle.onValueChanged.AddListener(YellowChecked);
			greenToggle.onValueChanged.AddListener(GreenChecked);
			cyanToggle.onValueChanged.AddListener(CyanChecked);
			blueToggle.onValueChanged.AddListener(BlueChecked);
			purpleToggle.onValueChanged.AddListener(PurpleChecked);
			whiteToggle.onValueChanged.AddListener(WhiteChecked);

			saturationSlider.minChanged += SaturationMinChanged;
			saturationSlider.maxChanged += SaturationMaxChanged;
			valueSlider.minChanged += ValueMinChanged;
			valueSlider.maxChanged += ValueMaxChanged;
		}

	}

}
