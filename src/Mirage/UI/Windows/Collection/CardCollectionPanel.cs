/*
 * Shows a card collection as a paged grid, reusing one fixed pool of visualizers that are refilled
 * page by page from a filtered, sorted card list. When the window initializes, the pool is built
 * from a prefab and the dropdowns, localization and page swipe are wired up. When the window is
 * shown, the grid is re-measured if needed and the dropdowns are rebuilt. Dropdown changes and
 * ApplyFilter call Display, which rebuilds the card list, splits it into pages of indexes and
 * animates the start page in. Swipes then animate the old cards out and the new cards in, raising
 * removed and created events for the visualizers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Gameplay;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Collection {
	/// <summary>
	/// T must be a component on the prefab, because each instance is read back with
	/// GetComponent&lt;T&gt; in CreateVisualizerGrid.
	/// </summary>
	public class CardCollectionPanel<T> : CardCollectionPanel, IOnWindowInitialized, IOnWindowShow
		where T : AnimatedCollectionCardVisualizer {
		/// <summary>
		/// Raised for each visualizer that receives a card, both on animated page changes and in
		/// SetPage.
		/// </summary>
		public event Action<T> OnCardDisplayCreatedEvent;
		/// <summary>
		/// Raised for every visualizer in the pool, active or not, before a page is refilled.
		/// </summary>
		public event Action<T> OnCardDisplayRemovedEvent;

		private ServiceReference<ICardCollectionManager> cardCollectionManager;
		private ServiceReference<ICardConfigManager> cardConfigManager;
		private ServiceReference<ILocalizationService> localization;
		private ServiceReference<IDeckManager> deckManager;
		private ServiceReference<GameDataService> gameData;
		private ServiceReference<ResolutionService> resolutionService;
		private ServiceReference<PlatformService> platformService;

		private RectTransform cachedRectTransform;

		[SerializeField] private PageSwipe pageSwipe;
		[SerializeField] private SwipeFeedback swipeFeedback;
		[SerializeField] private Transform cardsRoot;
		[SerializeField] private GameObject prefabObject;
		/// <summary>
		/// Pool size and page size; Resize overwrites it when resizeDynamically is set.
		/// </summary>
		[SerializeField] private int maxCardsPerPage = 12;

		/// <summary>
		/// Used as a divisor in the layout and paging math, so it must be above zero.
		/// </summary>
		[SerializeField, FormerlySerializedAs("numberOfRows")]
		private int numberOfColumns = 4;

		[SerializeField, FormerlySerializedAs("rowDistance")]
		protected int distanceBetweenColumns = 200;

		[SerializeField, FormerlySerializedAs("colomDistance")]
		protected int distanceBetweenRows = 200;

		[Tooltip(
			"This will allow the number of rows and columns to be calculated dynamically based on the size of the RectTransform and distanceBetweenColumns / distanceBetweenRows")]
		[SerializeField]
		private bool resizeDynamically;

		private RectTransform cachedPrefabRectTransform;

		/// <summary>
		/// Page count from the last PopulatePages; at least 1, even for an empty list.
		/// </summary>
		private int amountOfPages;

		/// <summary>
		/// Subtracted from the panel width before dividing by distanceBetweenColumns in Resize;
		/// heightBuffer does the same for the height.
		/// </summary>
		[SerializeField] private float widthBuffer;
		[SerializeField] private float heightBuffer;
		[SerializeField] private AudioGroup swipeAudio;

		/// <summary>
		/// Cached on first access to avoid repeated GetComponent calls.
		/// </summary>
		protected RectTransform rectTransform {
			get {
				if (this.cachedRectTransform == null) {
					this.cachedRectTransform = this.GetComponent<RectTransform>();
				}

				return this.cachedRectTransform;
			}
		}

		protected RectTransform prefabRectTransform {
			get {
				if (this.cachedPrefabRectTransform == null) {
					this.cachedPrefabRectTransform = this.prefabObject.GetComponent<RectTransform>();
				}

				return this.cachedPrefabRectTransform;
			}
		}

		/// <summary>
		/// Subclasses can override this to choose the page that Display opens on.
		/// </summary>
		protected virtual int StartPage {
			get { return 0; }
		}

		public override int PagesCount {
			get { return this.pages.Count; }
		}

		public override int CurrentPage {
			get { return this.currentPage; }
		}

		/// <summary>
		/// Set by FilterDropdownChanged or ApplyFilter and passed to the template Filter call in
		/// GetCollection.
		/// </summary>
		protected Filter[] filters;

		/// <summary>
		/// The list that the indexes in pages point into; GetCollection itself reassigns this
		/// field.
		/// </summary>
		private List<CollectionCard> collectionCards;

		[SerializeField] private DropdownSubprefab filterDropdown;
		[SerializeField] private DropdownSubprefab sortDropdown;
		[SerializeField] protected List<FilterOption> filterOptions;
		[SerializeField] protected List<SortingOption> sortingOptions;

		private int currentPage;

		private bool isDisplaying;
		private bool filtersApplied;

		protected CardElement sortBy = CardElement.Cost;

		/// <summary>
		/// Cards whose template id is in this list are skipped by GetCollection.
		/// </summary>
		private List<string> excludeCardIds = new List<string>();

		public bool IsDisplaying {
			get { return this.isDisplaying; }
		}

		private List<T> visualizers = new List<T>();
		/// <summary>
		/// One inner list per page, holding indexes into collectionCards; PopulatePages reuses and
		/// trims these lists instead of replacing them.
		/// </summary>
		private List<List<int>> pages = new List<List<int>>();

		public CardCollectionPanel() {
			this.cardCollectionManager = new ServiceReference<ICardCollectionManager>();
			this.cardConfigManager = new ServiceReference<ICardConfigManager>();
			this.localization = new ServiceReference<ILocalizationService>();
			this.deckManager = new ServiceReference<IDeckManager>();
			this.gameData = new ServiceReference<GameDataService>();
			this.resolutionService = new ServiceReference<ResolutionService>();
			this.platformService = new ServiceReference<PlatformService>();
		}

		private void Awake() {
			// The resolution event only clears a flag, so the grid is re-measured on the next
			// OnWindowShow.
			this.resolutionService.Reference.ResolutionChanged += OnResolutionChanged;
		}

		private void OnDestroy() {
			if (this.resolutionService.CachedReference != null) {
				this.resolutionService.CachedReference.ResolutionChanged -= this.OnResolutionChanged;
			}
		}

		private void OnResolutionChanged() {
			this.hasResizedForCurrentResolution = false;
		}

		/// <summary>
		/// The grid is built first, and option texts are localized before RefreshFilters hands
		/// those option objects to the dropdowns.
		/// </summary>
		public virtual void OnWindowInitialized(Window window) {
			this.CreateVisualizerGrid();

			this.localization.Reference.OnLanguageChangeEvent += LocalizeFilters;
			LocalizeFilters(this.localization.Reference);

			if (this.filterDropdown != null) {
				this.filterDropdown.Instance.onValueChanged.AddListener(this.FilterDropdownChanged);
			}

			if (this.sortDropdown != null) {
				this.sortDropdown.Instance.onValueChanged.AddListener(this.SortDropdownChanged);
			}

			this.pageSwipe.OnSelectedPageChanged += OnSelectedPageChanged;
			this.swipeFeedback.SetPageSwipe(this.pageSwipe);
		}

		/// <summary>
		/// Writes the text into the option objects in place; InitFilters and InitSorting pass these
		/// same objects to the dropdowns.
		/// </summary>
		private void LocalizeFilters(ILocalizationService service) {
			for (int i = 0; i < sortingOptions.Count; i++) {
				this.sortingOptions[i].text = this.localization.Reference.GetString(sortingOptions[i].key);
			}

			for (int i = 0; i < filterOptions.Count; i++) {
				this.filterOptions[i].text = this.localization.Reference.GetString(filterOptions[i].key);
			}
		}

		/// <summary>
		/// On the first show, or after a resize has cleared filtersApplied, the dropdowns are reset
		/// and Display runs through FilterDropdownChanged. Later shows keep the current choices and
		/// do not call Display.
		/// </summary>
		public virtual void OnWindowShow() {
			this.ResizeIfNecessary();

			this.RefreshFilters(!this.filtersApplied);

			if (!this.filtersApplied) {
				this.filtersApplied = true;
			}
		}

		/// <summary>
		/// Example: 3 rows and 5 columns give 15 cards per page. The pool is rebuilt only if it
		/// already exists.
		/// </summary>
		private void Resize(int rows, int columns) {
			this.maxCardsPerPage = rows * columns;
			this.numberOfColumns = columns;

			if (this.visualizers.Count > 0) {
				this.CreateVisualizerGrid();
			}
		}

		private bool hasResizedForCurrentResolution;

		/// <summary>
		/// ForceUpdateCanvases makes the rect size reflect the current layout. Example: a width of
		/// 1050 with a buffer of 50 and a spacing of 200 gives 1000 / 200 = 5 columns, and a height
		/// of 650 with a buffer of 50 gives 600 / 200 = 3 rows.
		/// </summary>
		protected virtual void Resize() {
			Canvas.ForceUpdateCanvases();

			float width = this.rectTransform.rect.width - widthBuffer;
			float height = this.rectTransform.rect.height - heightBuffer;

			int columns = Mathf.FloorToInt(width / this.distanceBetweenColumns);
			int rows = Mathf.FloorToInt(height / this.distanceBetweenRows);

			this.Resize(rows, columns);
		}

		protected void ResizeIfNecessary() {
			if (!this.resizeDynamically) {
				return;
			}

			// Clearing both flags makes the next RefreshFilters reset and call Display, so the
			// rebuilt pool gets filled.
			if (!this.hasResizedForCurrentResolution) {
				this.isDisplaying = false;
				this.filtersApplied = false;
				this.Resize();

				this.hasResizedForCurrentResolution = true;
			}
		}

		public void RefreshFilters(bool resetValue = false) {
			// ClearOptions sets the value to 0, so the shown choice is put back after the rebuild
			// unless a reset is asked for. The filter is found by option, as a subclass may reorder.
			TMP_Dropdown.OptionData filterOption = resetValue ? null : this.filterDropdown.Instance.options.ElementAtOrDefault(this.filterDropdown.Instance.value);
			// The sort choice is kept by index, so it assumes InitSorting returns the same order
			// each time.
			int sortValue = resetValue ? 0 : this.sortDropdown.Instance.value;

			//Clear Options
			this.filterDropdown.Instance.ClearOptions();
			this.sortDropdown.Instance.ClearOptions();

			//Add Options
			this.filterDropdown.Instance.AddOptions(this.InitFilters());
			// On reset filterOption is null, and a missing option also gives -1 from IndexOf; Max
			// then falls back to the first option.
			this.filterDropdown.Instance.SetValueWithoutNotify(Mathf.Max(0, this.filterDropdown.Instance.options.IndexOf(filterOption)));
			this.filterDropdown.Instance.captionText.text =
				this.filterDropdown.Instance.options[this.filterDropdown.Instance.value].text;

			this.sortDropdown.Instance.AddOptions(this.InitSorting());
			this.sortDropdown.Instance.SetValueWithoutNotify(sortValue);
			this.sortDropdown.Instance.captionText.text =
				this.sortDropdown.Instance.options[this.sortDropdown.Instance.value].text;

			//Reset
			if (resetValue) {
				this.filterDropdown.Instance.value = 0;
				this.sortDropdown.Instance.value = 0;
				this.sortBy = this.sortingOptions[0].sortBy;

				this.FilterDropdownChanged(0);
			}
		}
		

		/// <summary>
		/// Subclasses may override this to change the options; the base returns the configured list
		/// in order.
		/// </summary>
		protected virtual List<TMP_Dropdown.OptionData> InitFilters() {

			List<TMP_Dropdown.OptionData> filterOpts = new List<TMP_Dropdown.OptionData>();
			for (int i = 0; i < filterOptions.Count; i++) {
				filterOpts.Add(filterOptions[i]);
			}
			return filterOpts;
		}

		protected virtual List<TMP_Dropdown.OptionData> InitSorting() {
			//Add Options
			List<TMP_Dropdown.OptionData> sortOpts = new List<TMP_Dropdown.OptionData>();
			for (int i = 0; i < sortingOptions.Count; i++) {
				sortOpts.Add(sortingOptions[i]);
			}
			return sortOpts;
		}

		/// <summary>
		/// Destroys the existing pool and creates maxCardsPerPage inactive instances, centered on
		/// cardsRoot. Example with 12 cards, 4 columns and a spacing of 200: rows = 3, x = -300,
		/// -100, 100, 300 and y = 200, 0, -200. The rows value is truncated when the page size is
		/// not a multiple of the column count.
		/// </summary>
		private void CreateVisualizerGrid() {
			int rows = this.maxCardsPerPage / this.numberOfColumns;

			for (int i = this.visualizers.Count - 1; i >= 0; i--) {
				T visualizer = this.visualizers[i];
				Destroy(visualizer.gameObject);
			}

			this.visualizers.Clear();

			for (int i = 0; i < this.maxCardsPerPage; i++) {
				GameObject gameObject = Instantiate(this.prefabObject, this.cardsRoot);

				int x = (i % this.numberOfColumns);
				int y = (i / this.numberOfColumns);

				gameObject.transform.localScale = Vector3.one;
				gameObject.transform.localPosition = new Vector3((this.numberOfColumns - 1) * -this.distanceBetweenColumns / 2 + (x * this.distanceBetweenColumns), (rows - 1) * this.distanceBetweenRows / 2 - (y * this.distanceBetweenRows));
				gameObject.SetActive(false);

				T cardVisualizer   = gameObject.GetComponent<T>();
				cardVisualizer.Create();
				this.visualizers.Add(cardVisualizer);

				cardVisualizer.OnCardClickedEvent += this.OnCardClicked;
			}
		}

		/// <summary>
		/// On desktop, only a right click opens the info window, and it also turns off MouseOverPop
		/// on that card's visualizer. On other platforms any click opens the info window.
		/// </summary>
		protected virtual void OnCardClicked(CardVisuals cardVisuals, CollectionCard card, PointerEventData pointerEventData) {
			if (platformService.Reference.IsDesktop) {
				switch (pointerEventData.button) {
					case PointerEventData.InputButton.Left:
						break;
					case PointerEventData.InputButton.Right:
						CardInfoWindow.Show(card);
						CollectionCardVisualizer visualizer = this.GetVisualizer(card) as CollectionCardVisualizer;
						visualizer.MouseOverPop = false;
						break;
					case PointerEventData.InputButton.Middle:
						break;
					default:
						break;
				}
			} else {
				CardInfoWindow.Show(card);
			}
		}

		/// <summary>
		/// Example: with 12 cards per page, item 25 is on page 2.
		/// </summary>
		protected int GetPageForItem(int itemIndex) {
			return itemIndex / this.maxCardsPerPage;
		}

		private void SortDropdownChanged(int arg0) {
			this.sortBy = this.sortingOptions[arg0].sortBy;

			this.Display();
		}

		/// <summary>
		/// Replaces all current filters, including any set through ApplyFilter, with a single
		/// kingdom filter for the chosen option.
		/// </summary>
		protected virtual void FilterDropdownChanged(int arg0) {
			this.filters = new Filter[1];
			this.filters[0] = new OnlyShowKingdomFilter(this.filterOptions[arg0].filter);

			this.Display();
		}

		/// <summary>
		/// Refreshes the cards already on screen without re-paging. When the manager now returns a
		/// different object for a visualizer's card id, that object is set on the visualizer;
		/// visualizers with no item are skipped. If nothing is displayed yet, this falls back to a
		/// full Display.
		/// </summary>
		public override void SoftDisplay() {
			if (!this.isDisplaying) {
				this.Display();
				return;
			}

			this.GetCollection();

			for (int i = 0; i < this.visualizers.Count; i++) {
				T visualizer = this.visualizers[i];

				if (visualizer.Item == null) {
					continue;
				}

				CollectionCard card = this.cardCollectionManager.Reference
					.GetCard(visualizer.Item.CardId);

				if (card != null && !ReferenceEquals(card, visualizer.Item)) {
					visualizer.Initialize(card);
				}

				visualizer.Display();
				visualizer.Show();
			}
		}

		/// <summary>
		/// Passing -1 as the previous page makes the first animation run leftward. SetPage is
		/// called with false afterward, so no page event starts a second animation. Example for the
		/// swipe feedback: 10 cards with 4 columns give ceil(2.5) = 3 rows.
		/// </summary>
		public void Display() {
			this.isDisplaying = true;

			this.collectionCards = this.GetCollection();
			this.PopulatePages(this.collectionCards);
			this.AnimatePageIn(-1, this.StartPage);

			this.pageSwipe.SetAmountOfPages(this.pages.Count);
			this.pageSwipe.SetPage(this.StartPage, false);

			List<SwipeFeedback.PageInfo> pageInfos = this.pages
				.Select(list => new SwipeFeedback.PageInfo(Mathf.CeilToInt(list.Count / (float) this.numberOfColumns)))
				.ToList();

			this.swipeFeedback.SetPages(pageInfos, this.StartPage);
		}

		/// <summary>
		/// Each filtered template maps to the owned card or, if it is not owned, a default card
		/// built with 1; excluded ids are dropped and the rest are sorted by sortBy.
		/// </summary>
		protected virtual List<CollectionCard> GetCollection() {
			List<CardTemplate> cardTemplates = this.cardConfigManager.Reference.GetAllCardTemplates();

			cardTemplates.Filter(this.filters);
			collectionCards = new List<CollectionCard>();

			for (int i = 0; i < cardTemplates.Count; i++) {
				CollectionCard card = this.cardCollectionManager.Reference.GetCard(cardTemplates[i].Id);

				//If card is not in collection, Create default card to show it.
				if (card == null) {
					card = cardTemplates[i].GetCollectionCard(1);
				}

				if (this.excludeCardIds.Contains(card.CardTemplate.Id)) {
					continue;
				}

				collectionCards.Add(card);
			}

			collectionCards.Sort(this.sortBy);

			return collectionCards;
		}

		/// <summary>
		/// C# integer division rounds toward zero, so 0 cards give (0 - 1) / 12 + 1 = 1 empty page.
		/// With 25 cards and 12 per page there are 3 pages, of sizes 12, 12 and 1, holding indexes
		/// 0-11, 12-23 and 24.
		/// </summary>
		private void PopulatePages(List<CollectionCard> collectionCards) {
			this.amountOfPages = (collectionCards.Count - 1) / this.maxCardsPerPage + 1;

			while (this.pages.Count > this.amountOfPages) {
				this.pages.RemoveAt(this.pages.Count - 1);
			}

			for (int i = 0; i < this.amountOfPages; i++) {
				int pageStartIndex = i * this.maxCardsPerPage;

				int size;
				if ((collectionCards.Count - pageStartIndex) < this.maxCardsPerPage) {
					size = (collectionCards.Count - pageStartIndex);
				} else {
					size = this.maxCardsPerPage;
				}

				if (i >= this.pages.Count) {
					this.pages.Add(new List<int>(size));
				}

				List<int> list = this.pages[i];

				while (list.Count > size) {
					list.RemoveAt(list.Count - 1);
				}

				for (int j = 0; j < size; j++) {
					if (j < list.Count) {
						list[j] = pageStartIndex + j;
					} else {
						list.Add(pageStartIndex + j);
					}
				}
			}
		}

		/// <summary>
		/// Without animation, currentPage is set first so that an emitted page event fails the
		/// check in OnSelectedPageChanged and does not animate again. With animation, changing the
		/// cards is left to OnSelectedPageChanged.
		/// </summary>
		public override void GoToPage(int pageNumber, bool animated = true, bool emitEvent = false) {
			if (!animated) {
				this.currentPage = pageNumber;
				this.SetPage(pageNumber);
				this.pageSwipe.SetPage(pageNumber, emitEvent);
			} else {
				this.pageSwipe.SetPage(pageNumber, emitEvent);
			}
		}

		/// <summary>
		/// Fills the pool at once, without animation and without calling OnDisplayCard; visualizers
		/// past the page's card count are reset and hidden.
		/// </summary>
		private void SetPage(int pageNumber) {
			List<int> indexes = this.pages[pageNumber];

			for (int i = 0; i < this.visualizers.Count; i++) {
				this.OnCardDisplayRemoved(this.visualizers[i]);
			}

			for (int i = this.visualizers.Count - 1; i >= 0; i--) {
				T visualizer = this.visualizers[i];

				if (i < indexes.Count) {
					CollectionCard card = this.collectionCards[indexes[i]];
					visualizer.gameObject.SetActive(true);
					visualizer.Reset();
					visualizer.Initialize(card);
					visualizer.Display();

					this.OnCardDisplayCreated(visualizer);
				} else {
					visualizer.Reset();
					visualizer.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Skips the animation when the page did not change or is already current, for example
		/// after a non-animated GoToPage.
		/// </summary>
		protected virtual void OnSelectedPageChanged(int previousPageNumber, int pageNumber) {
			if (previousPageNumber != pageNumber && this.currentPage != pageNumber) {
				this.AnimatePageIn(previousPageNumber, pageNumber);
			}
		}

		private void AnimatePageIn(int previousPageNumber, int pageNumber) {
			Routine.Start(this.AnimatePageInEnumerator(previousPageNumber, pageNumber));
		}

		/// <summary>
		/// Dragging is off for the whole sequence, and currentPage changes only at the end. Active
		/// cards animate out from last to first, 0.01 seconds apart; all out animations are awaited
		/// before the new cards are set up and animated in from the opposite side.
		/// </summary>
		private IEnumerator AnimatePageInEnumerator(int previousPageNumber, int pageNumber) {
			this.DisableDrag();

			List<int> indexes = this.pages[pageNumber];
			Routine[] routines = new Routine[this.visualizers.Count];
			bool isAnimateLeft = previousPageNumber < pageNumber;
			for (int i = 0; i < this.visualizers.Count; i++) {
				this.OnCardDisplayRemoved(this.visualizers[i]);
			}

			for (int i = this.visualizers.Count - 1; i >= 0; i--) {
				T visualizer = this.visualizers[i];
				if (visualizer.gameObject.activeSelf) {
					routines[i] = visualizer.AnimateOut(isAnimateLeft);
					yield return new WaitForSeconds(0.01f);
				}
			}

			if (this.swipeAudio != null) {
				this.swipeAudio.PlayRandom();
			}

			for (int i = this.visualizers.Count - 1; i >= 0; i--) {
				yield return routines[i];
			}

			for (int i = this.visualizers.Count - 1; i >= 0; i--) {
				T visualizer = this.visualizers[i];

				if (i < indexes.Count) {
					CollectionCard card = this.collectionCards[indexes[i]];
					visualizer.gameObject.SetActive(true);
					visualizer.Reset();
					visualizer.Initialize(card);
					this.OnCardDisplayCreated(visualizer);
					visualizer.Display();
					visualizer.AnimateIn(!isAnimateLeft);

					this.OnDisplayCard(visualizer, card);
				}
			}

			this.currentPage = pageNumber;

			this.EnableDrag();

			this.DispatchOnPageChanged();
		}

		/// <summary>
		/// Hook called for each card after it starts animating in; empty in this class.
		/// </summary>
		protected virtual void OnDisplayCard(T visualizer, CollectionCard card) { }

		public void EnableDrag() {
			this.pageSwipe.Activate();
		}

		public void DisableDrag() {
			this.pageSwipe.Deactivate();
		}

		/// <summary>
		/// Does nothing unless something is displayed. Clearing isDisplaying makes the next
		/// SoftDisplay do a full Display.
		/// </summary>
		public override void Reset() {
			if (!this.isDisplaying) {
				return;
			}

			this.isDisplaying = false;

			for (int i = 0; i < this.visualizers.Count; i++) {
				T visualizer = this.visualizers[i];
				visualizer.Reset();
				visualizer.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// The next filter dropdown change replaces these filters again.
		/// </summary>
		public void ApplyFilter(params Filter[] filters) {
			this.filters = filters;

			this.Display();
		}

		private void OnCardDisplayCreated(T collectionVisualizer) {
			this.DispatchOnCardDisplayCreatedEvent(collectionVisualizer);
		}

		private void DispatchOnCardDisplayCreatedEvent(T collectionVisualizer) {
			if (this.OnCardDisplayCreatedEvent != null) {
				this.OnCardDisplayCreatedEvent(collectionVisualizer);
			}
		}

		private void OnCardDisplayRemoved(T collectionVisualizer) {
			this.DispatchOnCardDisplayRemovedEvent(collectionVisualizer);
		}

		private void DispatchOnCardDisplayRemovedEvent(T collectionVisualizer) {
			if (this.OnCardDisplayRemovedEvent != null) {
				this.OnCardDisplayRemovedEvent(collectionVisualizer);
			}
		}
		/// <summary>
		/// Gets the visualizer that shows the given card
		/// </summary>
		/// <param name="collectionCard">card</param>
		/// <returns>visualizer, or null if none shows the card</returns>
		public T GetVisualizer(CollectionCard collectionCard) {
			// Compares by reference, so a different object for the same card id does not match.
			for (int i = 0; i < this.visualizers.Count; i++) {
				T visualizer = this.visualizers[i];
				if (visualizer.Item == collectionCard) {
					return this.visualizers[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Repositions the pool every frame with the same formula as CreateVisualizerGrid, so
		/// changed spacing or column values take effect without a rebuild.
		/// </summary>
		private void Update() {
			int rows = this.maxCardsPerPage / this.numberOfColumns;

			for (int i = 0; i < this.visualizers.Count; i++) {
				T visualizer = this.visualizers[i];

				int x = (i % this.numberOfColumns);
				int y = (i / this.numberOfColumns);

				visualizer.transform.localPosition = new Vector3((this.numberOfColumns - 1) * -this.distanceBetweenColumns / 2 + (x * this.distanceBetweenColumns), (rows - 1) * this.distanceBetweenRows / 2 - (y * this.distanceBetweenRows));
			}
		}
	}
}
