/*
 * Sways rotateTrans in x and y on a sine wave while the base is active. Init draws a random
 * amplitude and a matching period, and FixedUpdate advances the time and sets the local position.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Weltavex
{
	public class Flow : PlaneCollision
	{
		public float xyRangeLimit;
		public float rotSpeedLimit;

		public float waveTimeLimitLow;
		public float waveTimeLimitHigh;
		
		private float _time;
		private Vector2 _moveRange;
		private float _waveTimeFactor;

		Vector2 _xyPos;
		private float _maxRangeFactor;

		public override void Init(float centerDis, float halfY, float duration)
		{
			base.Init(centerDis, halfY, duration);
			
			_time = 0f;
			_moveRange = new Vector2(UnityEngine.Random.Range(-xyRangeLimit, xyRangeLimit), UnityEngine.Random.Range(-xyRangeLimit, xyRangeLimit));
			// The amplitude, scaled to 0..1, picks the period: limit 2 and range (2,2) give 1, so
			// the period is waveTimeLimitHigh.
			_waveTimeFactor = 1f / Mathf.Lerp(waveTimeLimitLow, waveTimeLimitHigh, _moveRange.magnitude * _maxRangeFactor);
		}

		private void Start()
		{
			// Init reads this value; before Start it is zero, so the period falls to
			// waveTimeLimitLow.
			_maxRangeFactor = 1f / new Vector2(xyRangeLimit, xyRangeLimit).magnitude;
		}

		public override void FixedUpdate()
		{
			base.FixedUpdate();

			if (activeFlag)
			{
				_time += Time.deltaTime;
				// Stays within ±_moveRange and completes one cycle every 1/_waveTimeFactor
				// seconds.
				_xyPos = _moveRange * Mathf.Sin(2f * Mathf.PI * _time * _waveTimeFactor);
				
				if(rotateTrans != null)
				{
					rotateTrans.localPosition = new Vector3(_xyPos.x,_xyPos.y, rotateTrans.localPosition.z);
				}
			}
		}
	}
}
