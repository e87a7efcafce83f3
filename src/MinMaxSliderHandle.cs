/*
 * Passes each drag event on this object to valueChanged, if it is set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Weltavex
{
	public class MinMaxSliderHandle : MonoBehaviour ,IDragHandler{
		public Action<PointerEventData> valueChanged;

		public void OnDrag(PointerEventData data) {
			if (valueChanged != null) {
				valueChanged(data);
			}
		}
	}
}
