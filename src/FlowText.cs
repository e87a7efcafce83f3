/*
 * Displays a localized piece summary as world-space text that follows the plane and then, once
 * reached, fades in and dissolves behind a particle sweep. ChangeWords must run first to set
 * pieceKey and the hidden text. FixedUpdate drives the rest: while the text is ahead it trails the
 * plane, and on reaching it, it records _stayTS, unlocks the piece and starts the fade tweens.
 * Timers then call Flow, which spawns the particle and removes characters one by one, and
 * SetParticle, which schedules ChangeColor using the colour it stored.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GameDataEditor;

namespace Weltavex {
	public class FlowText : MonoBehaviour {
		public ParticleSystem disParticle;
		[HideInInspector]
		public string pieceKey;

		public float chineseCharacterSpacing = 0.3f;
		public float englishCharacterSpacing = 0.143f;
		public float forwardZ = 1f;
		public float otherCharacterSpacing = 0.2f;
		public float flowDuration = 1.5f;
		public float fadeDuration = 2f;
		public float disappearDuration = 2f;
		public float scale = 10f;

		public TextMeshPro TMPRO;

		private ParticleSystem _particleInstance;
		private bool _stayFlag = false;

		private Color _renderColor;
		private int _colorSeed;

		private float _stayTS;
		private Vector3 _planePos;

		public void ChangeWords(GDEPieceData piece)
		{
			pieceKey = piece.Key;
			// Language codes not listed here leave the existing text unchanged.
			switch (I2.Loc.LocalizationManager.CurrentLanguageCode) 
			{
				case "en-US":
					TMPRO.text = piece.EnglishSummary;
					break;
				case "zh-CN":
					TMPRO.text = piece.ChineseSummary;
					break;
				case "zh-TW":
					TMPRO.text = piece.TraditionalSummary;
					break;
				case "pt-BR":
					TMPRO.text = piece.ptBRSummary;
					break;
				case "ru":
					TMPRO.text = piece.ruSummary;
					break;
				case "uk":
					TMPRO.text = piece.ukSummary;
					break;
			}
			// Keeps the text invisible until the stay phase in FixedUpdate sets alpha to 1.
			TMPRO.alpha = 0;
		}

		private void ChangeColor(WSimpleBundle bundle)
		{
			// Reuses the colour and seed that SetParticle stored, so it relies on SetParticle
			// having run first.
			RenderManager.RechangeColor(_renderColor, _colorSeed);
		}

		private void Flow(WSimpleBundle bundle)
		{
			int length = TMPRO.text.Length;
			// The start x grows with text length, so the particle begins near the right end of the
			// text; for example, 10 English characters give -1.5 + 10 × 0.143 = -0.07.
			var pos = new Vector3(-1.5f, 0, 0);
			if (I2.Loc.LocalizationManager.CurrentLanguageCode == "zh-CN" || I2.Loc.LocalizationManager.CurrentLanguageCode == "zh-TW")
			{
				pos.x += length * chineseCharacterSpacing;
			}
			else if (I2.Loc.LocalizationManager.CurrentLanguageCode == "en-US")
			{
				pos.x += length * englishCharacterSpacing;
			}
			else
			{
				pos.x += length * otherCharacterSpacing;
			}
			// The spawned instance is kept and only moved on later calls.
			if(_particleInstance == null)
			{
				_particleInstance = KPool.Spawn(disParticle, pos, Quaternion.identity, transform);
			}
			else
			{
				_particleInstance.transform.localPosition = pos;
			}
			SetParticle();
			// The interval shrinks as the text gets longer; for example, 10 characters gives 0.03
			// s between UpdateText calls.
			WTimerManager.AddTimer(0.3f / length, UpdateText, this, false, length);
			AudioManager.PlayGetPiece();
		}

		private void SetParticle()
		{
			// Sweeps the particle back to x = -1.5 over one second while characters are removed
			// from the end.
			_particleInstance.transform.DOLocalMoveX(-1.5f, 1f);
			var colorModule = _particleInstance.colorOverLifetime;
			colorModule.enabled = true;
			var gradient = new Gradient();
			RenderManager.GetNewColor(out _renderColor, out _colorSeed);
			_renderColor = RenderManager.ImmersionColorCheck(_renderColor);
			gradient.SetKeys(new GradientColorKey[] { new GradientColorKey(RenderManager.CurrColor, 0f), new GradientColorKey(_renderColor, 0.5f) }, new GradientAlphaKey[] { new GradientAlphaKey(1f, 0.5f), new GradientAlphaKey(0, 1f) });
			colorModule.color = new ParticleSystem.MinMaxGradient(gradient);
			_particleInstance.Play();
			WTimerManager.AddTimer(flowDuration, ChangeColor, this);
		}

		private void UpdateText(WSimpleBundle bundle)
		{
			// Drops the last character on each timer tick.
			TMPRO.text = TMPRO.text.Remove(TMPRO.text.Length - 1, 1);
		}

		private void FixedUpdate()
		{
			// Distance along z from the plane, less forwardZ; only values between -10 and 100 are
			// handled.
			float dis = transform.position.z - PlaneController.Instance.transform.position.z - forwardZ;
			if(dis < 100 && dis > -10)
			{
				_planePos = PlaneController.Instance.transform.position;
				_planePos += PlaneController.Instance.transform.up;
				if(dis > 0)
				{
					_stayFlag = false;
					_planePos.z = transform.position.z;
					// While ahead, the text moves 30% of the way toward the plane's lateral
					// position each fixed step and keeps its own z.
					transform.position = Vector3.Lerp(transform.position, _planePos, 0.3f);
					transform.localRotation = Quaternion.Lerp(transform.localRotation, PlaneController.Instance.transform.rotation, 0.3f);
				}
				else
				{
					if (!_stayFlag) 
					{
						_stayFlag = true;
						_stayTS = Time.time;
						// Because fontSharedMaterial is shared, these values affect every text
						// that uses the material.
						TMPRO.fontSharedMaterial.SetFloat(TextSpawner.DilateHash, -1f);
						TMPRO.fontSharedMaterial.SetFloat(TextSpawner.UnderlayHash, -1f);
                        if (PiecesManager.UnlockPiece(pieceKey) && pieceKey.Equals(PiecesManager.LastPieceKey))
                        {
                            GameManager.CurrGameType = GameManager.GameTypeEnum.About;
                        }
                        // Stops earlier material tweens before the new fade tweens begin.
                        TMPRO.fontSharedMaterial.DOKill();
                        TMPRO.alpha = 1;
						WTimerManager.AddTimer(fadeDuration, Flow, this);
						// Face dilate rises from -1 to 0 in the first half of fadeDuration, and
						// the underlay rises from -1 to 1 in the second half.
						TMPRO.fontSharedMaterial.DOFloat(0, "_FaceDilate", fadeDuration * 0.5f).SetEase(Ease.Linear);
						TMPRO.fontSharedMaterial.DOFloat(1, "_UnderlayDilate", fadeDuration * 0.5f).SetDelay(fadeDuration * 0.5f).SetEase(Ease.Linear);
					}
					// With the defaults, 2 + 1.5 + 2 = 5.5 s after the stay starts, the text stays
					// pinned to the plane, and rotation follows it only for the first 3.5 s.
					if (_stayFlag && Time.time - _stayTS < fadeDuration + flowDuration + disappearDuration)
					{
						if (Time.time - _stayTS < fadeDuration + flowDuration)
						{
							transform.localRotation = Quaternion.Lerp(transform.localRotation, PlaneController.Instance.transform.rotation, 0.3f);
						}
						// _planePos was set this step to the plane's position plus its up vector,
						// so z becomes the plane's z plus forwardZ.
						_planePos.z += forwardZ;
						transform.position = _planePos;
					}
				}
			}
		}
	}
}
