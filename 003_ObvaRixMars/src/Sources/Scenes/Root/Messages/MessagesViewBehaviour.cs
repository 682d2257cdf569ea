/*
 * Renders a startup message popup in one of two modes. For a plain message it shows one localized
 * text, and the action button just emits CloseListener. For release notes it builds one page and
 * one indicator dot per entry, and the button steps through them. In UpdateAvailable mode a store
 * note is added as the last page; pressing past it emits UpdateListener and opens the store. Each
 * Render call resets the pages and dots, so the view can be reused.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Messages;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Sources.Scenes.Root.Messages
{
	public class MessagesViewBehaviour : MonoBehaviour
	{
		[SerializeField] private Text titleText;
		
		[Header("Content Layout")] 
		[SerializeField] private Text contentText;
		[SerializeField] private GameObject contentLayout;

		[Header("Release Note")] 
		[SerializeField] private Image noteImage;
		[SerializeField] private Text noteNumberText;
		[SerializeField] private Text infoText;
		[SerializeField] private Button actionButton;
		[SerializeField] private Text buttonText;

		[Header("Page Indicator")]
		[SerializeField] private GameObject dotPrefab;
		[SerializeField] private RectTransform dotParentTransform;

		[Header("Resources")] 
		[SerializeField] private Sprite defaultSprite;
		[SerializeField] private Sprite googlePlaySprite;
		[SerializeField] private Sprite appstoreSprite;
		
		private readonly ISubject<Unit> onCloseSubject = new Subject<Unit>();
		private readonly ISubject<Unit> onUpdateSubject = new Subject<Unit>();
		/// <summary>
		/// Notes and dots stay in step because every added note also instantiates a dot, so
		/// pageIndicators[currentPage] is in range while a page is shown.
		/// </summary>
		private readonly List<ReleaseNote> releaseNotes = new List<ReleaseNote>();
		private readonly List<PageIndicatorBehaviour> pageIndicators = new List<PageIndicatorBehaviour>();

		/// <summary>
		/// Index of the next page to show; NextPage increments it after drawing the current one.
		/// </summary>
		private int currentPage;
		
		public MessageViewType ViewType { get; private set; }

		public IObservable<Unit> CloseListener
		{
			get { return onCloseSubject; }
		}

		public IObservable<Unit> UpdateListener
		{
			get { return onUpdateSubject; }
		}
		
		[UsedImplicitly]
		private void Start()
		{
			actionButton.onClick.AsObservable()
				.Subscribe(_ => 
				{
					if (ViewType == MessageViewType.Message)
					{
						onCloseSubject.OnNext(Unit.Default);
					}
					else
					{
						NextPage();
					}
				});
		}

		public void Render(MessageViewType type, MessagesWrapper wrapper)
		{
			currentPage = 0;
			releaseNotes.Clear();
			// Old dots are destroyed so that repeated renders do not pile up indicators.
			pageIndicators.ForEach(i => { Destroy(i.gameObject); });
			pageIndicators.Clear();

			ViewType = type;

			if (type == MessageViewType.Message)
			{
				GameObjects.Active(contentText);
				GameObjects.NotActive(contentLayout);

				titleText.text = @"Important Message".GetString().ToUpper();
				buttonText.text = @"Ok".GetString().ToUpper();
				contentText.text = MessagesWrapper.GetLocalizedText(wrapper.FirstMessage());
			}
			else
			{
				GameObjects.NotActive(contentText);
				GameObjects.Active(contentLayout);

				titleText.text = @"Update Notes".GetString().ToUpper();
				
				wrapper.ReleaseNoteEntries
					.ForEach(releaseNote =>
					{
						var note = new ReleaseNote(MessagesWrapper.GetLocalizedText(releaseNote), defaultSprite);
						releaseNotes.Add(note);
						
						var dot = Instantiate(dotPrefab, dotParentTransform);
						pageIndicators.Add(dot.GetComponent<PageIndicatorBehaviour>());
					});
				
				if (type == MessageViewType.UpdateAvailable)
				{
					AppendRequiredUpdateNote();
				}

				// Shows the first page. With no entries and no update note, currentPage 0 is
				// already past the end, so close is emitted at once.
				NextPage();
			}
		}

		private void NextPage()
		{
			// Past the last page the button finishes: in UpdateAvailable mode it opens the store,
			// and in any other notes mode it closes.
			if (currentPage >= releaseNotes.Count)
			{
				if (ViewType == MessageViewType.UpdateAvailable)
				{
					OnRequiredUpdateClick();
				}
				else
				{
					onCloseSubject.OnNext(Unit.Default);
				}

				return;
			}

			var releaseNote = releaseNotes[currentPage];
			var buttonString = ViewType == MessageViewType.UpdateAvailable ? "Update".GetString() : "Close".GetString();
			// In UpdateAvailable mode, the appended store note is the last page and gets no
			// number.
			if (ViewType == MessageViewType.UpdateAvailable && currentPage >= releaseNotes.Count - 1)
			{
				noteNumberText.text = string.Empty;
			}
			else
			{
				noteNumberText.text = "#" + (currentPage + 1);
			}
			
			pageIndicators.ForEach(x =>
			{
				x.SetActive(false);
			});
			
			pageIndicators[currentPage].SetActive(true);
			noteImage.sprite = releaseNote.Sprite;
			infoText.text = releaseNote.Text.ToUpper();
			// With two entries plus the update note, the pages show #1, #2 and no number, with
			// buttons Next, Next and Update. The third press calls OnRequiredUpdateClick.
			buttonText.text = currentPage >= releaseNotes.Count - 1 ? buttonString.ToUpper() : "Next".GetString().ToUpper();
			currentPage++;
		}

		private void AppendRequiredUpdateNote()
		{
			// The store note's image matches the platform's store.
			var sprite = RichUnity.IsApple() ? appstoreSprite : googlePlaySprite;
			var message = "Please, proceed to the store and update your game client to receive these awesome new features.".GetString();
			var note = new ReleaseNote(message, sprite);
			
			releaseNotes.Add(note);
						
			var dot = Instantiate(dotPrefab, dotParentTransform);
			pageIndicators.Add(dot.GetComponent<PageIndicatorBehaviour>());
		}

		private void OnRequiredUpdateClick()
		{
			// Listeners are notified of the update press before the store page opens.
			onUpdateSubject.OnNext(Unit.Default);

			const string iosUrl = "https://itunes.apple.com/us/app/the-last-stand-battle-royale/idAPP_STORE_ID?l=ru&ls=1&mt=8";
			const string androidUrl = "https://play.google.com/store/apps/details?id=APP_PACKAGE_ID";
			
			Application.OpenURL(RichUnity.IsApple() ? iosUrl : androidUrl);
		}

		private class ReleaseNote
		{
			public ReleaseNote(string text, Sprite sprite = null)
			{
				Text = text;
				Sprite = sprite;
			}

			public string Text { get; private set; }
			public Sprite Sprite { get; private set; }
		}
	}
}
