/*
 * Drives the in-game HUD: pause, resume and exit buttons, the song banner, and an on-screen touch
 * guide of two animated fingers. While the guide is on, Update watches CollisionSpawner's current
 * obstacle. GuideCal picks target heights for each finger and a duration, GuideMove tweens the
 * fingers, and their heights are turned into GuideInput through InputManager.TouchInputCal. The
 * guide turns itself off once the score reaches the number of guide collisions. GameManager's
 * static events drive the pause UI and reset the guide state.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;


namespace Weltavex {
	public class GameWidget : MonoBehaviour {

		/// <summary>
		/// Simulated input built from the finger positions while the touch guide runs.
		/// </summary>
		public static Vector2 GuideInput;
		public float rotRange = 0.6f;
		public float posRange = 0.4f;
		public float aidRotFactor;
		public float aidPosFactor;
		public float inputX = 150;
		public float lerpFactor = 0.3f;
		public float tempF = 10;

		public GameObject exitBtn;
		public RectTransform leftFinger;
		public GameObject pauseBtn;
		public GameObject playBtn;
		public RectTransform rightFinger;
		public Text hint;


		public CanvasGroup songCG;
		public Image songIcon;

		Transform _collisionTrans;
		float _leftObjY;
		float _rightObjY;
		float _guideTS;
		float _guideDuration;
		float _aidYRange;
		CanvasGroup _cg;
		CanvasGroup _leftCG;
		float _midY;
		CanvasGroup _rightCG;
		/// <summary>
		/// Only y is ever written to these; x stays at its default of zero.
		/// </summary>
		Vector2 _tempLeft;
		Vector2 _tempRight;
		Image _leftLight;
		Image _rightLight;
		int _hintIndex;
		Animator _playBtnAnimator;
		Vector2 _targetV2;
		float _pauseTS;

		/// <summary>
		/// The fingers and hint fade out only when the guide is still on.
		/// </summary>
		public void Close() {
			_cg.DOFade(0, 0.5f);
			_cg.blocksRaycasts = false;
			if (GameManager.ShowTouchGuide) {
				_leftCG.DOFade(0, 0.5f);
				_rightCG.DOFade(0, 0.5f);
				ChangeHint(string.Empty);
			}
		}

		public void Open() {
			_cg.DOFade(1, 0.5f);
			_cg.blocksRaycasts = true;
			hint.text = string.Empty;
			if (GameManager.ShowTouchGuide) {
				_leftCG.alpha = 1;
				_rightCG.alpha = 1;
				// Converts the input zone's half height and middle into UI units. Both fingers
				// start at the middle, mirrored horizontally by inputX.
				_aidYRange = InputManager.YHalf * UIManager.ScreenToUIFactor;
				_midY = InputManager.YMiddle * UIManager.ScreenToUIFactor;
				leftFinger.anchoredPosition = new Vector2(inputX, _midY);
				rightFinger.anchoredPosition = new Vector2(-inputX, _midY);

				ChangeHint(ScriptLocalization.Guide.CannotInput);
				// The three listed languages get the larger hint font.
				if (LocalizationManager.CurrentLanguageCode != "en-US"
					&& LocalizationManager.CurrentLanguageCode != "zh-CN"
					&& LocalizationManager.CurrentLanguageCode != "zh-TW") {
					hint.fontSize = 30;
				} else {
					hint.fontSize = 40;
				}
			}
			playBtn.SetActive(false);
		}

		public void ShowMusic(AudioManager.Music music) {
			// The icon is the first Image found under songCG. Its rotation and older tweens are
			// reset so that repeated calls do not stack spins.
			var icon = songCG.GetComponentInChildren<Image>();
			icon.transform.localEulerAngles = Vector3.zero;
			songIcon.sprite = music.playIcon;
			songCG.GetComponentInChildren<Text>().text = music.name;
			icon.transform.DOKill(false);
			songCG.DOKill(false);
			songCG.alpha = 0;
			// The banner fades in over 2 s, then fades out over 1 s after a 5 s delay. Meanwhile
			// the icon turns -180° every 8 s with no end.
			songCG.DOFade(1, 2);
			songCG.DOFade(0, 1).SetDelay(5);
			icon.transform.DOLocalRotate(new Vector3(0, 0, -180), 8).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
		}

		void ChangeHint(string text) {
			// DOKill without completing drops any pending text swap from an earlier call, so only
			// the newest text appears. The separate delayed fade hides the hint 3 s later.
			hint.DOKill(false);
			hint.DOFade(0, 0.3f).OnComplete(() => {
				hint.text = text;
				hint.DOFade(1, 0.3f);
			});
			hint.DOFade(0, 0.3f).SetDelay(3);
		}

		void ExitClicked() {
			// realtimeSinceStartup ignores time scale. The exit is accepted only when more than 1
			// s has passed since PauseClicked stored _pauseTS.
			if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming && Time.realtimeSinceStartup - _pauseTS > 1) {
				GameManager.Pause = false;
				GameManager.End("Exit");
			}
		}

		void GamePauseHandler(bool pause) {
			exitBtn.SetActive(pause);
			pauseBtn.SetActive(!pause);
			if (pause) {
				playBtn.GetComponent<CanvasGroup>().DOKill(false);
				playBtn.SetActive(true);
				// SetUpdate(true) runs the fade on unscaled time, so it plays while the game is
				// paused.
				playBtn.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetUpdate(true);
				_playBtnAnimator.Play("Idle");
			}
		}

		void GameStatusChangeHandler(GameManager.GameStatusEnum status) {
			switch (status) {
				case GameManager.GameStatusEnum.Gaming:
					// Zeroing the hint index makes the Up, Down, Left, Right hint sequence start
					// again each game.
					_guideTS = 0;
					_hintIndex = 0;
					break;
			}
		}

		void GuideCal() {
			// Remembering this transform is what keeps Update from recalculating for the same
			// obstacle.
			_collisionTrans = CollisionSpawner.Instance.currCollision.transform;
			_guideTS = Time.time;
			float angleDif = PlaneController.Instance.transform.eulerAngles.z - CollisionSpawner.Instance.currCollision.transform.eulerAngles.z;
			// The modulo keeps the difference between -180 and 180, and the branches below fold it
			// into -90 to 90. Example: plane at 350° and obstacle at 10° gives 340, then 160, then
			// -20.
			angleDif %= 180;

			if (angleDif < 0 && Mathf.Abs(angleDif) > 90) {
				angleDif += 180;
			} else if (angleDif > 0 && Mathf.Abs(angleDif) > 90) {
				angleDif -= 180;
			}

			Vector3 dVec = PlaneController.Instance.transform.position - CollisionSpawner.Instance.currCollision.transform.position;

			// Offset of the plane from the obstacle along the plane's own up axis, negated when Y
			// input is inverted.
			float yDif = Vector3.Dot(PlaneController.Instance.transform.up, dVec);
			if (InputManager.YInverse) {
				yDif *= -1;
			}
			// The rotation case wins when |angleDif|/π exceeds |yDif|. In that case the fingers
			// move in opposite directions, with the sign choosing which one goes up.
			if (Mathf.Abs(angleDif / Mathf.PI) > Mathf.Abs(yDif)) {// y方向已对齐
				if (angleDif > 0) { // 应该顺时针旋转
					_leftObjY = _midY + _aidYRange;
					_rightObjY = _midY - _aidYRange;
				} else {
					_leftObjY = _midY - _aidYRange;
					_rightObjY = _midY + _aidYRange;
				}
				// Move lasts half the time the plane needs to roll through the angle at rotationSpeed.
				_guideDuration = Mathf.Abs(angleDif) / PlaneController.Instance.rotationSpeed * 0.5f;
			} else {
				// The movement case moves both fingers together by the aid range. They go down
				// when the plane sits above the obstacle along its up axis.
				if (yDif > 0) {
					_leftObjY = _midY - _aidYRange;
					_rightObjY = _midY - _aidYRange;
				} else {
					_leftObjY = _midY + _aidYRange;
					_rightObjY = _midY + _aidYRange;
				}
				_guideDuration = Mathf.Abs(yDif) / PlaneController.Instance.yMoveSpeed * 0.8f;
			}
			// Each new obstacle advances the hint by one step.
			RefreshHint();
		}

		void GuideEnd(WSimpleBundle bundle) {
			_leftCG.DOFade(0, 2);
			_rightCG.DOFade(0, 2);
			ChangeHint(ScriptLocalization.Guide.GuideHint);
		}

		void GuideMove(bool returnFlag) {
			// The return to the middle uses 0.8 of the outward duration.
			float duration = _guideDuration;
			if (returnFlag) {
				duration *= 0.8f;
			}
			leftFinger.DOKill(false);
			// The finger glows reach full strength as the move starts and dim to 0.5 when the left
			// finger arrives.
			leftFinger.DOAnchorPosY(_leftObjY, duration, false).SetEase(Ease.Linear).OnComplete(() => {
				_leftLight.DOFade(0.5f, 0.5f);
				_rightLight.DOFade(0.5f, 0.5f);
			});
			_leftLight.DOFade(1, 0.5f);
			rightFinger.DOKill(false);
			rightFinger.DOAnchorPosY(_rightObjY, duration, false).SetEase(Ease.Linear);
			_rightLight.DOFade(1, 0.5f);
		}

		void PauseClicked() {
			if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming && !GameManager.Pause) {
				GameManager.Pause = true;
				_pauseTS = Time.realtimeSinceStartup;
			}
		}

		void PlayClicked() {
			if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming && GameManager.Pause) {
				GameManager.Pause = false;
				_playBtnAnimator.Play("Click");
				playBtn.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetUpdate(true).OnComplete(() => {
					playBtn.SetActive(false);
				});
			}
		}

		void RefreshHint() {
			// Only indices 0 to 3 show a hint. Later calls still increment the index but leave the
			// text unchanged.
			switch (_hintIndex) {
				case 0:
					ChangeHint(ScriptLocalization.Guide.Up);
					break;
				case 1:
					ChangeHint(ScriptLocalization.Guide.Down);
					break;
				case 2:
					ChangeHint(ScriptLocalization.Guide.Left);
					break;
				case 3:
					ChangeHint(ScriptLocalization.Guide.Right);
					break;
			}
			_hintIndex++;
		}

		public static GameWidget Instance;

		void Start() {
			Instance = this;
			_cg = GetComponent<CanvasGroup>();
			// These static subscriptions are removed again in OnDestroy, so GameManager does not
			// call into a destroyed widget.
			GameManager.GameStatusChange += GameStatusChangeHandler;
			GameManager.GamePause += GamePauseHandler;

			exitBtn.GetComponentInChildren<Button>().onClick.AddListener(ExitClicked);
			pauseBtn.GetComponentInChildren<Button>().onClick.AddListener(PauseClicked);
			playBtn.GetComponent<Button>().onClick.AddListener(PlayClicked);
			_leftCG = leftFinger.GetComponent<CanvasGroup>();
			_rightCG = rightFinger.GetComponent<CanvasGroup>();
			_leftLight = leftFinger.GetComponentInChildren<Image>();
			_rightLight = rightFinger.GetComponentInChildren<Image>();
			_playBtnAnimator = playBtn.GetComponentInChildren<Animator>();
		}

		void OnDestroy() {
			GameManager.GameStatusChange -= GameStatusChangeHandler;
			GameManager.GamePause -= GamePauseHandler;
		}

		void Update() {
			if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming && GameManager.ShowTouchGuide && CollisionSpawner.Instance.currCollision != null) {
				if (CollisionSpawner.Instance.currCollision.transform != _collisionTrans) {
					// The guide for a new obstacle starts only once it is less than 60 units ahead
					// of the plane on z.
					if (CollisionSpawner.Instance.currCollision.transform.position.z - PlaneController.Instance.transform.position.z < 60) {
						GuideCal();
						GuideMove(false);
					}
				} else {
					// After the guide duration the targets reset to the middle. This branch runs
					// every frame after that, restarting the same return tween.
					if (Time.time - _guideTS > _guideDuration) {
						_leftObjY = _midY;
						_rightObjY = _midY;
						GuideMove(true);
					}
				}
				// The tilt is proportional to height. A finger at +_aidYRange turns 20° on the
				// left and -20° on the right.
				float leftRot = leftFinger.anchoredPosition.y / (_aidYRange) * 20;
				leftFinger.localEulerAngles = new Vector3(0, 0, leftRot);
				float rightRot = rightFinger.anchoredPosition.y / (_aidYRange) * -20;
				rightFinger.localEulerAngles = new Vector3(0, 0, rightRot);

				// Finger heights are converted back to screen units, so TouchInputCal sees them
				// like real touches.
				_tempLeft.y = (leftFinger.anchoredPosition.y) * UIManager.UIToScreenFactor;
				_tempRight.y = (rightFinger.anchoredPosition.y) * UIManager.UIToScreenFactor;
				GuideInput = InputManager.TouchInputCal(_tempLeft, _tempRight);

				// Clearing ShowTouchGuide stops this whole block. GuideEnd then runs once, 1 s
				// later, to fade the fingers and show the closing hint.
				if (GameManager.Score == CollisionSpawner.Instance.guideCollisionArr.Length) {
					GameManager.ShowTouchGuide = false;
					WTimerManager.AddTimer(1, GuideEnd, this);
				}
			}
		}
	}
}
