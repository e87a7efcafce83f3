/*
 * Two-handle range slider whose values run from 0 to 1 across this RectTransform's width. Each
 * handle passes its drag events to OnMinChanged or OnMaxChanged. These turn the pointer into a
 * value, clamp it, keep the two values at least minDiff apart, raise the callbacks, and then call
 * SetValue to move the handles and the fill. Init runs in Awake and caches the sizes that SetValue
 * depends on.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Weltavex
{
	public class MinMaxSlider : MonoBehaviour
	{
		public Action<float> minChanged;
		public Action<float> maxChanged;

		public MinMaxSliderHandle minHandle;
		public MinMaxSliderHandle maxHandle;
		public RectTransform fillTrans;

		RectTransform _rectTrans;
		RectTransform _minTrans;
		RectTransform _maxTrans;
		RectTransform _fillChildTrans;

		float _min;
		float _max;
		public float minDiff = 0.1f;

		float _sliderWidth;
		float _minX;
		float _maxX;
		float _midX;
		float _fillWidth;

		Vector2 _minV2;
		Vector2 _maxV2;

		float _fillOriginWidth;

		/// <summary>
		/// A value v becomes the local x (v - 0.5) * width, which centres the range on the pivot;
		/// with a width of 400, a min of 0.25 lands at x = -100. No clamping is done here and no
		/// callbacks are raised.
		/// </summary>
		public void SetValue(float minValue, float maxValue) {
			_min = minValue;
			_max = maxValue;
			_minX = (_min - 0.5f) * _sliderWidth;
			_minTrans.localPosition = new Vector2(_minX, _minTrans.localPosition.y);
			_maxX = (_max - 0.5f) * _sliderWidth;
			_maxTrans.localPosition = new Vector2(_maxX, _maxTrans.localPosition.y);

			if (fillTrans != null) {
				// For min 0.2 and max 0.6 the midpoint is 0.4 - 0.5 = -0.1; with a fill width of
				// 300 the fill sits at x = -30 and is 120 wide. The child is moved by -_midX so
				// its content stays still while the fill moves.
				_midX = (_max - _min) * 0.5f + _min - 0.5f;
				_midX *= _fillOriginWidth;
				_fillWidth = (_max - _min) * _fillOriginWidth;
				fillTrans.localPosition = new Vector2(_midX, fillTrans.localPosition.y);
				fillTrans.sizeDelta = new Vector2(_fillWidth, fillTrans.sizeDelta.y);
				if (_fillChildTrans != null) {
					_fillChildTrans.localPosition = new Vector2(-_midX, _fillChildTrans.localPosition.y);
				}
			}
		}

		void OnMinChanged(PointerEventData data) {
			_minV2 = Vector2.zero;
			if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTrans, data.position, data.enterEventCamera, out _minV2)) {
				// Local x -100 on a 400-wide slider gives (-100 + 200) / 400 = 0.25. The cap of 1
				// - minDiff leaves room for max to sit minDiff higher.
				_min = (_minV2.x + _sliderWidth * 0.5f) / _sliderWidth;
				_min = Mathf.Clamp(_min, 0, 1 - minDiff);
                
				if (minChanged != null) {
					minChanged(_min);
				}
				// Dragging min into max pushes max up to keep the gap, and raises maxChanged after
				// minChanged.
				if (_max < _min + minDiff) {
					_max = _min + minDiff;
					if (maxChanged != null) {
						maxChanged(_max);
					}
				}
				SetValue(_min, _max);
			}
		}

		void OnMaxChanged(PointerEventData data) {
			_maxV2 = Vector2.zero;
			if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTrans, data.position, data.enterEventCamera, out _maxV2)) {
				_max = (_maxV2.x + _sliderWidth * 0.5f) / _sliderWidth;
				_max = Mathf.Clamp(_max, minDiff, 1);
				if (maxChanged != null) {
					maxChanged(_max);
				}
				// This mirrors OnMinChanged: max is capped below at minDiff, and min is pulled
				// down to keep the gap.
				if (_min > _max - minDiff) {
					_min = _max - minDiff;
					if (minChanged != null) {
						minChanged(_min);
					}
				}
				SetValue(_min, _max);
			}
		}

		void Init() {
			_rectTrans = GetComponent<RectTransform>();
			_minTrans = minHandle.GetComponent<RectTransform>();
			_maxTrans = maxHandle.GetComponent<RectTransform>();
			// fillTrans must be set and must have at least one child, because Init reads both
			// without checks.
			_fillChildTrans = fillTrans.GetChild(0).GetComponent<RectTransform>();

			// The width is read once, so later size changes do not reach the value mapping.
			_sliderWidth = _rectTrans.sizeDelta.x;

			minHandle.valueChanged += OnMinChanged;
			maxHandle.valueChanged += OnMaxChanged;

			_fillOriginWidth = fillTrans.sizeDelta.x;
		}

		void Awake() {
			Init();
		}
	}
}
