/*
 * Music panel that builds a grid of rows from AudioManager's config array, skipping Immersion
 * configs. Each row has two tracks, each with a preview button and an enable toggle. Open calls
 * Refresh to unlock rows by theme and starts the rain once the fade-in ends. Only one preview is
 * tracked at a time through _playFlag and _playMusicItem. Close stops any preview, stops the rain
 * and returns to MainWidget.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Weltavex {
	public class MusicWidget : MonoBehaviour {
		/// <summary>
		/// Horizontal and vertical offsets of the grid cells that ListInit places.
		/// </summary>
		public float itemXDiff = 250;
		public float itemYDiff = 128f;

		/// <summary>
		/// Refresh uses the wide title decorations for unlocked rows and the narrow ones for locked
		/// rows.
		/// </summary>
		public float titleWideX = 116f;
		public float titleWideWidth = 132f;

		public float titleNarrowX = 160;
		public float titleNarrowWidth = 44;

		public Button albumBtn;
		
		public Transform content;
		public RectTransform itemPrefab;
		public string[] locKeyArr;
		public string[] unlockLocKeyArr;
		public ParticleSystem rainPrefab;
		public GameObject rainMask;

		CanvasGroup _cg;
		bool _playFlag;
		MusicItem _playMusicItem;
		ParticleSystem _rain;

		public static MusicWidget Instance;

		void Start() {
			Instance = this;
			_cg = GetComponent<CanvasGroup>();
			// The panel's first child must carry a Button, which closes the panel.
			transform.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate () {
				Close();
			});
			albumBtn.onClick.AddListener(delegate () {
				AlbumClicked();
			});
			ListInit();
		}

		public void Close() {
			_cg.DOFade(0, 0.5f);
			_cg.blocksRaycasts = false;
			AudioManager.PlayWidget();

			UIManager.CurrWidget = UIManager.WidgetEnum.main;
			MainWidget.Instance.Open();
			// While a preview plays, MusicBtnClicked takes its stop branch, so this call ends the
			// preview and resets its icons.
			if (_playFlag && _playMusicItem != null) {
				MusicBtnClicked(_playMusicItem);
			}
			// _rain exists only if ListInit found a config with the EX theme.
			_rain.Stop();
		}

		void AlbumClicked() {
			// Opens one of two external album pages, chosen by whether the current language code
			// is zh-CN.
			if (LocalizationManager.CurrentLanguageCode == "zh-CN") {
				Application.OpenURL("http://music.163.com/#/album?id=35587592");
			}
			else {
				Application.OpenURL("https://soundcloud.com/sample-studio/sets/loner-game-soundtrack");
			}
			AudioManager.PlayButtonTurn(true);
		}

		void MusicBtnClicked(MusicItem item) {
			// Only one preview is tracked; pressing any track while one plays stops the playing
			// one.
			if (_playFlag) {
				AudioManager.StopMusicInUI();
				_playMusicItem.normalIcon.DOFade(1, 1f);
				_playMusicItem.playIcon.DOFade(0, 1f);
				// Killing the transform's tweens stops the endless spin; the angle is then reset
				// to upright.
				_playMusicItem.musicBtn.transform.DOKill();
				_playMusicItem.musicBtn.transform.localEulerAngles = Vector3.zero;
			}
			else {
				AudioManager.PlayMusicInUI(item.music.musicEnum);
				item.normalIcon.DOFade(0, 1f);
				item.playIcon.DOFade(1, 1f);
				// The button turns -180 degrees every 8 seconds, and the incremental loop keeps it
				// turning without snapping back.
				item.musicBtn.transform.DOLocalRotate(new Vector3(0, 0, -180), 8f, RotateMode.Fast).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
				_playMusicItem = item;
			}
			
			_playFlag = !_playFlag;
		}

		/// <summary>
		/// Enabling a track is always allowed. Disabling is allowed only while more than one
		/// unlocked track is enabled, so the last unlocked enabled track cannot be turned off. The
		/// sound plays with the resulting state either way.
		/// </summary>
		void MusicToggleClicked(MusicItem item) {
			bool toggleFlag = true;
			if (item.music.enable) {
				int enableCount = 0;
				for (int i = 0; i < _itemList.Count; i++) {
					// A border is active only when Refresh found its row unlocked, so only tracks
					// in unlocked rows are counted.
					if (_itemList[i].itemList[0].music.enable && _itemList[i].itemList[0].border.activeInHierarchy) {
						enableCount += 1;
					}

					if (_itemList[i].itemList[1].music.enable && _itemList[i].itemList[1].border.activeInHierarchy) {
						enableCount += 1;
					}
				}
				if (enableCount > 1)
					toggleFlag = true;
				else
					toggleFlag = false;
			}
			if (toggleFlag) {
				item.music.SetEnable(!item.music.enable);
				item.checkmark.SetActive(item.music.enable);
			}
			AudioManager.PlayButtonTurn(item.music.enable);
		}

		void Refresh() {
			for (int i = 0; i < _itemList.Count; i++) {
				// Rows unlock by enum order against PiecesManager.LastUnlockedTheme, or all at
				// once once GameManager.ZenUnlockFlag is set.
				bool unlockFlag = _itemList[i].theme <= PiecesManager.LastUnlockedTheme || GameManager.ZenUnlockFlag;
				// Only the EX row is hidden while locked; other locked rows stay visible at half
				// alpha and cannot be used.
				if (_itemList[i].theme == GameManager.ThemeEnum.EX) {
					_itemList[i].go.SetActive(unlockFlag);
				}
				CanvasGroup cg = _itemList[i].go.GetComponentInChildren<CanvasGroup>(true);
				cg.interactable = unlockFlag;
				_itemList[i].itemList[0].border.SetActive(unlockFlag);
				_itemList[i].itemList[1].border.SetActive(unlockFlag);
				_itemList[i].itemList[0].checkmark.SetActive(_itemList[i].itemList[0].music.enable);
				_itemList[i].itemList[1].checkmark.SetActive(_itemList[i].itemList[1].music.enable);

				if (unlockFlag) {
					// Both key arrays are indexed by row position in _itemList, so they must
					// follow the config order with Immersion configs left out.
					_itemList[i].text.text = ScriptLocalization.Get(unlockLocKeyArr[i]);
					_itemList[i].titleL.anchoredPosition = new Vector2(-titleWideX, 2);
					_itemList[i].titleL.sizeDelta = new Vector2(titleWideWidth, 4);
					_itemList[i].titleR.anchoredPosition = new Vector2(titleWideX, 2);
					_itemList[i].titleR.sizeDelta = new Vector2(titleWideWidth, 4);
					cg.alpha = 1;
				}
				else {
					_itemList[i].text.text = ScriptLocalization.Get(locKeyArr[i]);
					_itemList[i].titleL.anchoredPosition = new Vector2(-titleNarrowX, 2);
					_itemList[i].titleL.sizeDelta = new Vector2(titleNarrowWidth, 4);
					_itemList[i].titleR.anchoredPosition = new Vector2(titleNarrowX, 2);
					_itemList[i].titleR.sizeDelta = new Vector2(titleNarrowWidth, 4);
					cg.alpha = 0.5f;
				}
			}
		}

		public void Open() {
			// The rain starts only after the 0.5-second fade-in has finished.
			_cg.DOFade(1, 0.5f).OnComplete(() => {
				_rain.Play();
			});
			_cg.blocksRaycasts = true;
			Refresh();
			AudioManager.PlayWidget();
		}



		/// <summary>
		/// One grid row; itemList holds the Toggle1 track at index 0 and the Toggle2 track at index
		/// 1.
		/// </summary>
		public class Item {
			public GameObject go;
			public Text text;
			public GameManager.ThemeEnum theme;
			public RectTransform titleL;
			public RectTransform titleR;
			public List<MusicItem> itemList = new List<MusicItem>();
		}

		public class MusicItem {
			public GameObject border;
			public GameObject checkmark;
			public AudioManager.Music music;
			public Button musicBtn;
			public Image normalIcon;
			public Image playIcon;
			public Button toggleBtn;
		}

		List<Item> _itemList = new List<Item>();

		/// <summary>
		/// Expects the row prefab to have the Text, CG/Toggle1 and CG/Toggle2 child paths, and
		/// cfg.musicArr to hold at least two entries.
		/// </summary>
		Item ItemInit(Transform trans, AudioManager.MusicCFG cfg) {
			Item item = new Item();
			item.go = trans.gameObject;
			item.text = trans.Find("Text").GetComponent<Text>();
			item.theme = cfg.unlockedTheme;
			item.titleL = trans.Find("Text/ImageL").GetComponent<RectTransform>();
			item.titleR = trans.Find("Text/ImageR").GetComponent<RectTransform>();

			MusicItem itemA = new MusicItem();
			itemA.checkmark = trans.Find("CG/Toggle1/Border/Checkmark").gameObject;
			itemA.border = itemA.checkmark.transform.parent.gameObject;
			itemA.music = AudioManager.GetMusic(cfg.musicArr[0]);

			itemA.musicBtn = trans.Find("CG/Toggle1/MusicBG").GetComponent<Button>();
			// Each listener captures its own MusicItem, so a button always acts on its own track.
			itemA.musicBtn.onClick.AddListener(() => {
				MusicBtnClicked(itemA);
			});
			itemA.normalIcon = trans.Find("CG/Toggle1/MusicBG/NormalIcon").GetComponent<Image>();
			itemA.playIcon = trans.Find("CG/Toggle1/MusicBG/PlayIcon").GetComponent<Image>();

			itemA.toggleBtn = trans.Find("CG/Toggle1/Label").GetComponent<Button>();
			itemA.toggleBtn.onClick.AddListener(() => {
				MusicToggleClicked(itemA);
			});

			item.itemList.Add(itemA);

			MusicItem itemB = new MusicItem();
			itemB.checkmark = trans.Find("CG/Toggle2/Border/Checkmark").gameObject;
			itemB.border = itemB.checkmark.transform.parent.gameObject;
			itemB.music = AudioManager.GetMusic(cfg.musicArr[1]);
			itemB.musicBtn = trans.Find("CG/Toggle2/MusicBG").GetComponent<Button>();
			itemB.musicBtn.onClick.AddListener(() => {
				MusicBtnClicked(itemB);
			});
			itemB.normalIcon = trans.Find("CG/Toggle2/MusicBG/NormalIcon").GetComponent<Image>();
			itemB.playIcon = trans.Find("CG/Toggle2/MusicBG/PlayIcon").GetComponent<Image>();

			itemB.toggleBtn = trans.Find("CG/Toggle2/Label").GetComponent<Button>();
			itemB.toggleBtn.onClick.AddListener(() => {
				MusicToggleClicked(itemB);
			});

			item.itemList.Add(itemB);
			return item;
		}

		void ListInit() {
			for (int i = 0; i < AudioManager.Instance.CFGArr.Length; i++) {
				AudioManager.MusicCFG cfg = AudioManager.Instance.CFGArr[i];
				if (cfg.unlockedTheme == GameManager.ThemeEnum.Immersion) {
					continue;
				}
				RectTransform rt = itemPrefab.InstantiateComByPrefabTrans(content);
				// The cell is chosen from the config index i: even indices go left and odd ones
				// right, and only i = 0 and 1 go on the upper row. For example, i = 3 lands at
				// (itemXDiff, -itemYDiff). Skipped Immersion configs still take up an index.
				float xDistance = i % 2 == 0 ? -itemXDiff : itemXDiff;
				float yDistance = i / 2 == 0 ? itemYDiff : -itemYDiff;
				rt.anchoredPosition = new Vector2(xDistance, yDistance);
				Item item = ItemInit(rt, cfg);
				_itemList.Add(item);
				item.itemList[0].normalIcon.sprite = item.itemList[0].music.normalIcon;
				item.itemList[0].playIcon.sprite = item.itemList[0].music.playIcon;
				// A zero-length fade hides the play icons straight away, so each track starts by
				// showing its normal icon.
				item.itemList[0].playIcon.DOFade(0, 0f);
				item.itemList[1].normalIcon.sprite = item.itemList[1].music.normalIcon;
				item.itemList[1].playIcon.sprite = item.itemList[1].music.playIcon;
				item.itemList[1].playIcon.DOFade(0, 0f);

				item.itemList[0].toggleBtn.GetComponent<Text>().text = item.itemList[0].music.name;
				item.itemList[1].toggleBtn.GetComponent<Text>().text = item.itemList[1].music.name;

				// The EX row gets the rain effect under the row and a mask under each music
				// button. _rain holds the effect of the last EX row that was built.
				if (cfg.unlockedTheme == GameManager.ThemeEnum.EX) {
					_rain = rainPrefab.InstantiateComByPrefabTrans(rt);
					rainMask.InstantiateGOByPrefabTrans(item.itemList[0].musicBtn.transform);
					rainMask.InstantiateGOByPrefabTrans(item.itemList[1].musicBtn.transform);
				}
			}

		}
    }
}
