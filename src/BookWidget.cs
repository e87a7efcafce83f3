using System.Collections.Generic;
using DG.Tweening;
using GameDataEditor;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Weltavex {
	/// <summary>
	/// The book of collected pieces: one piece a page, in story order, in the current language.
	/// A page counts as read once it is shown. UIManager.PostcardShieldClicked closes it.
	/// </summary>
	public class BookWidget : MonoBehaviour {
		public Text summaryText;
		public Text contentText;
		public Text pageText;
		public Button prevBtn;
		public Button nextBtn;

		CanvasGroup _cg;
		List<GDEPieceData> _pieceList = new List<GDEPieceData>();
		int _pageIndex;

		public static BookWidget Instance;

		/// <summary>
		/// Opens on the first unread piece, or the first piece when all are read.
		/// </summary>
		public void Open() {
			_cg.DOFade(1, 0.5f);
			_cg.blocksRaycasts = true;
			_pieceList = PiecesManager.GetUnlockedList();
			List<GDEPieceData> unreadList = PiecesManager.HaveUnreadPiece();
			_pageIndex = unreadList.Count > 0 ? _pieceList.IndexOf(unreadList[0]) : 0;
			ShowPage();
			AudioManager.PlayWidget();
		}

		public void Close() {
			_cg.DOFade(0, 0.5f);
			_cg.blocksRaycasts = false;
			// Read marks are written as pages show; this puts them on disk.
			PiecesManager.Save();
			AudioManager.PlayWidget();
		}

		void NextClicked() {
			if (_pageIndex < _pieceList.Count - 1) {
				_pageIndex++;
				ShowPage();
				AudioManager.PlayButtonTurn(true);
			}
		}

		void PrevClicked() {
			if (_pageIndex > 0) {
				_pageIndex--;
				ShowPage();
				AudioManager.PlayButtonTurn(true);
			}
		}

		void ShowPage() {
			prevBtn.interactable = _pageIndex > 0;
			nextBtn.interactable = _pageIndex < _pieceList.Count - 1;
			if (_pieceList.Count == 0) {
				summaryText.text = string.Empty;
				contentText.text = string.Empty;
				pageText.text = string.Empty;
				return;
			}
			GDEPieceData piece = _pieceList[_pageIndex];
			string content1;
			string content2;
			// A language not listed reads English.
			switch (LocalizationManager.CurrentLanguageCode) {
				case "zh-CN":
					summaryText.text = piece.ChineseSummary;
					content1 = piece.ChineseContent1;
					content2 = piece.ChineseContent2;
					break;
				case "zh-TW":
					summaryText.text = piece.TraditionalSummary;
					content1 = piece.TraditionalContent1;
					content2 = piece.TraditionalContent2;
					break;
				case "pt-BR":
					summaryText.text = piece.ptBRSummary;
					content1 = piece.ptBRContent1;
					content2 = piece.ptBRContent2;
					break;
				case "ru":
					summaryText.text = piece.ruSummary;
					content1 = piece.ruContent1;
					content2 = piece.ruContent2;
					break;
				case "uk":
					summaryText.text = piece.ukSummary;
					content1 = piece.ukContent1;
					content2 = piece.ukContent2;
					break;
				default:
					summaryText.text = piece.EnglishSummary;
					content1 = piece.EnglishContent1;
					content2 = piece.EnglishContent2;
					break;
			}
			// The second part is optional; it follows the first after a blank line.
			contentText.text = string.IsNullOrEmpty(content2) ? content1 : content1 + "\n\n" + content2;
			pageText.text = (_pageIndex + 1) + "/" + _pieceList.Count;
			piece.IsRead = true;
		}

		void Awake() {
			Instance = this;
			_cg = GetComponent<CanvasGroup>();
		}

		void Start() {
			prevBtn.onClick.AddListener(PrevClicked);
			nextBtn.onClick.AddListener(NextClicked);
		}
	}
}
