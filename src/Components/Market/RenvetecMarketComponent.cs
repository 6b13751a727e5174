/*
 * Drives a market screen with category buttons on the left, a column of letter filters showing
 * FilterOptionsVisible values of MarketFilterLetterEnum at a time, and result slots that page
 * through the items. Init creates the filter options one after another, wires their navigation and
 * grid layout, subscribes to the trigger and option events, and then shows the first filters and
 * page. The shared state is the letter window offset, the page index and the chosen category and
 * letter. Arrow triggers move the window or page and are disabled at the ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business.Market;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Market
{
    internal class RenvetecMarketComponent : MonoBehaviour
    {
        /// <summary>
        /// Number of filter slots created, and the width of the window of letter values shown at
        /// once.
        /// </summary>
        private const int FilterOptionsVisible = 12;

        /// <summary>
        /// Text colors for the hover, selected and idle states. They are passed to the filter
        /// options, and the hover and idle colors also go to the left panel buttons.
        /// </summary>
        [SerializeField]
        private Color _textOverColor;

        [SerializeField]
        private Color _textSelectedColor;

        [SerializeField]
        private Color _textNotOverColor;

        /// <summary>
        /// Background colors used only by the left panel buttons.
        /// </summary>
        [SerializeField]
        private Color _backSelectedColor;

        [SerializeField]
        private Color _backNotSelectedColor;

        [SerializeField]
        private Canvas _canvasResultsPanel;

        [SerializeField]
        private Canvas _canvasFiltersPanel;

        /// <summary>
        /// Category buttons; Init submits the first one so that a category is chosen at start.
        /// </summary>
        [SerializeField]
        private LeftPanelOption[] _leftPanelOptions;

        /// <summary>
        /// Result slots, whose count is the page size.
        /// </summary>
        [SerializeField]
        private MarketResult[] _marketResults;

        /// <summary>
        /// A trigger forwards focus into its column when selected, and the up and down triggers
        /// also scroll. Each up or down trigger has an arrow image that is shown only when it can
        /// act.
        /// </summary>
        [SerializeField]
        private TriggerSelectableComponent _triggerCategories;

        [SerializeField]
        private TriggerSelectableComponent _triggerFilters;

        [SerializeField]
        private TriggerSelectableComponent _triggerUpLetterFilter;

        [SerializeField]
        private GameObject _triggerUpLetterFilterImage;

        [SerializeField]
        private TriggerSelectableComponent _triggerDownLetterFilter;

        [SerializeField]
        private GameObject _triggerDownLetterFilterImage;

        [SerializeField]
        private TriggerSelectableComponent _triggerUpResults;

        [SerializeField]
        private GameObject _triggerUpResultsImage;

        [SerializeField]
        private TriggerSelectableComponent _triggerDownResults;

        [SerializeField]
        private GameObject _triggerDownResultsImage;

        /// <summary>
        /// Target of right navigation from every filter and of focus after a page change.
        /// </summary>
        [SerializeField]
        private Selectable _resultsFirstSelectable;

        private List<FilterOption> _filters;

        private bool _isDisposed;

        /// <summary>
        /// The current category and letter hold the enums' default values until one is chosen.
        /// </summary>
        private MarketCategoryMenuEnum _category;

        private MarketFilterLetterEnum _letterFilter;

        private List<MarketItem> _items;

        private int _localIndex;

        /// <summary>
        /// Zero-based results page; each page holds as many items as there are result slots.
        /// </summary>
        private int _pageIndex;

        /// <summary>
        /// Position, among MarketFilterLetterEnum's values, of the value shown in the first filter
        /// slot.
        /// </summary>
        private int _offsetLetter;

        /// <summary>
        /// Source of the listed items, which GatherItems copies into _items.
        /// </summary>
        public MarketItem[] TestItems = new MarketItem[]
        {
                new MarketItem
                {
                    Title = "Fond animé 1",
                    Description = "Description Pulp Fiction",
                    Rating = 10,
                    Category = "Fonds animés",
                    Price = 1500,
                    Date = "02/03/2020",
                },
                new MarketItem
                {
                    Title = "Fond animé 2",
                    Description = "Description Pulp Fiction",
                    Rating = 5,
                    Category = "Fonds animés",
                    Price = 800,
                    Date = "02/03/2020"
                },
                new MarketItem
                {
                    Title = "Fond animé 3",
                    Description = "Description Pulp Fiction",
                    Rating = 2,
                    Category = "Fonds animés",
                    Price = 150,
                    Date = "02/03/2020"
                },

                new MarketItem
                {
                    Title = "Fond animé 4",
                    Description = "Description Pulp Fiction",
                    Rating = 10,
                    Category = "Fonds animés",
                    Price = 2000,
                    Date = "02/03/2020"
                },

                new MarketItem
                {
                    Title = "Fond animé 5",
                    Description = "Description Pulp Fiction",
                    Rating = 10,
                    Category = "Fonds animés",
                    Price = 2000,
                    Date = "02/03/2020"
                },
        };

        private void Start()
        {
            StartCoroutine(Init());
        }

        void Update()
        {
            Image downLetterArrow = this._triggerDownLetterFilterImage.GetComponent<Image>();
            Image upLetterArrow = this._triggerUpLetterFilterImage.GetComponent<Image>();

            Image downResultArrow = this._triggerDownResultsImage.GetComponent<Image>();
            Image upResultArrow = this._triggerUpResultsImage.GetComponent<Image>();

            // Alpha follows (1 + cos(5t)) / 2 and pulses between 1 and 0 about every 1.26 seconds;
            // it is 1 at t = 0 and 0 at t ≈ 0.63.
            float f = (1 + Mathf.Cos(Time.time * 5)) / 2;

            Color arrowVariant = new Color(1, 1, 1, f);

            upResultArrow.color = arrowVariant;
            downResultArrow.color = arrowVariant;
            upLetterArrow.color = arrowVariant;
            downLetterArrow.color = arrowVariant;
        }

        private IEnumerator Init()
        {
            this.PrepareLeftPanelButtons();

            this._filters = new List<FilterOption>();

            for (int i = 0; i < FilterOptionsVisible; i++)
            {
                FilterOption filterOption = null;

                // Each instantiation is awaited, so the callback sets filterOption before the next
                // line uses it, and slots are created in order.
                yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<FilterOption>("ContextualViews/Market/FilterOption", this._triggerFilters.gameObject, result => filterOption = result));

                filterOption.SetColor(_textNotOverColor, _textOverColor, _textSelectedColor);

                // Left navigation goes back to the categories trigger, and right navigation goes
                // to the first result.
                filterOption.GetComponent<DynamicNavigation>().OnLeft.Add(_triggerCategories.Selectable);
                filterOption.GetComponent<DynamicNavigation>().OnRight.Add(_resultsFirstSelectable);

                // The option is attached to the filter column's LayoutGridHandler only after it
                // exists, so registration and a first Recalculate are called explicitly here.
                filterOption.GetComponent<Assets.Scripts.Components.Layout.LayoutGridBaseElement>().Handler = this._triggerFilters.gameObject.GetComponent<Assets.Scripts.Components.Layout.LayoutGridHandler>();
                filterOption.GetComponent<Assets.Scripts.Components.Layout.LayoutGridBaseElement>().RegisterToHandler();
                filterOption.GetComponent<Assets.Scripts.Components.Layout.LayoutGridBaseElement>().Recalculate();

                filterOption.OnMarketLetterFilterApplied += OnMarketLetterFilterApplied;

                this._filters.Add(filterOption);
            }

            // Links each slot to its neighbours and then appends the up and down letter triggers
            // as extra targets; for the first and last slots these are the only up or down
            // targets.
            for (int i = 0; i < FilterOptionsVisible; i++)
            {
                if (i > 0)
                {
                    _filters[i].GetComponent<DynamicNavigation>().OnTop.Add(_filters[i - 1]);
                }

                if (i < _filters.Count - 1)
                {
                    _filters[i].GetComponent<DynamicNavigation>().OnDown.Add(_filters[i + 1]);
                }

                _filters[i].GetComponent<DynamicNavigation>().OnTop.Add(_triggerUpLetterFilter.Selectable);
                _filters[i].GetComponent<DynamicNavigation>().OnDown.Add(_triggerDownLetterFilter.Selectable);
            }

            this._triggerFilters.OnSelected += OnFiltersTrigger;
            this._triggerCategories.OnSelected += OnCategoryTrigger;

            this._triggerUpLetterFilter.OnSelected += OnPreviousLetterFilterOffset;
            this._triggerDownLetterFilter.OnSelected += OnNextLetterFilterOffset;

            this._triggerUpResults.OnSelected += OnPreviousResultsPage;
            this._triggerDownResults.OnSelected += OnNextResultsPage;

            // Submitting the first option with a null argument makes a category active before the
            // filters are shown.
            this._leftPanelOptions.First().OnSubmit(null);

            // _items must be filled before ShowPage, which reads its count.
            this.GatherItems();

            ShowFilters();
            ShowPage();
        }

        private void OnFiltersTrigger()
        {
            // SingleOrDefault expects at most one selected option and throws if there are more;
            // with none selected, focus goes to the first slot.
            FilterOption filterSelected = this._filters.Where(k => k.IsSelected()).SingleOrDefault();

            if (filterSelected != null)
            {
                filterSelected.Select();
                return;
            }

            this._filters.First().Select();
        }

        private void OnPreviousLetterFilterOffset()
        {
            if (this.CanGoToPreviousFilter())
            {
                // Moves the window up by one value, redraws it and focuses the top slot.
                this._offsetLetter--;

                this.ShowFilters();

                this._filters.First().Select();
            }
        }

        private void OnNextLetterFilterOffset()
        {
            if (this.CanGoToNextFilter())
            {
                // Moves the window down by one value, redraws it and focuses the bottom slot.
                this._offsetLetter++;

                this.ShowFilters();

                this._filters.Last().Select();
            }
        }

        private bool CanGoToPreviousFilter()
        {
            return _offsetLetter > 0;
        }

        private bool CanGoToNextFilter()
        {
            // The window stops once its last slot shows the last value. Example: with 20 enum
            // values and 12 slots the offset runs from 0 to 8, and at the end it shows values 8 to
            // 19.
            return this._offsetLetter < ((MarketFilterLetterEnum[])Enum.GetValues(typeof(MarketFilterLetterEnum))).Length - FilterOptionsVisible;
        }

        private void ShowFilters()
        {
            this._canvasFiltersPanel.enabled = true;

            this._triggerFilters.Selectable.enabled = true;

            this._triggerUpLetterFilter.Selectable.enabled = this.CanGoToPreviousFilter();
            this._triggerUpLetterFilterImage.SetActive(this.CanGoToPreviousFilter());

            this._triggerDownLetterFilter.Selectable.enabled = this.CanGoToNextFilter();
            this._triggerDownLetterFilterImage.SetActive(this.CanGoToNextFilter());

            MarketFilterLetterEnum[] letters = (MarketFilterLetterEnum[])Enum.GetValues(typeof(MarketFilterLetterEnum));

            // Each slot shows the value at the offset plus its index, and slots past the end of
            // the enum keep what they had. A slot holding the current letter is marked selected,
            // and the rest are deselected.
            for (int indexDynamicLetter = 0; indexDynamicLetter < FilterOptionsVisible; indexDynamicLetter++)
            {
                if (this._offsetLetter + indexDynamicLetter < letters.Length)
                {
                    MarketFilterLetterEnum letter = letters[this._offsetLetter + indexDynamicLetter];

                    _filters[indexDynamicLetter].SetFilter(letter);
                    _filters[indexDynamicLetter].SetText(letter.ToString());

                    if (letter == this._letterFilter)
                    {
                        _filters[indexDynamicLetter].OnSelectFilter(false);
                    }
                    else
                    {
                        _filters[indexDynamicLetter].OnDeselectFilter();
                    }
                }
            }
        }
        private void ResetResults()
        {
            // Hides every result slot so that, on a short last page, slots without an item stay
            // empty.
            foreach (MarketResult marketResult in _marketResults)
            {
                marketResult.Hide();
            }
        }

        private void GatherItems()
        {
            this._items = this.TestItems.ToList();
        }

        private void ShowPage()
        {
            this._triggerUpResults.Selectable.enabled = this.CanGoToPreviousPage();
            this._triggerDownResults.Selectable.enabled = this.CanGoToNextPage();

            this._triggerUpResultsImage.SetActive(this.CanGoToPreviousPage());
            this._triggerDownResultsImage.SetActive(this.CanGoToNextPage());

            for (int i = 0; i < _marketResults.Length; i++)
            {
                // Example: with 5 items and 3 slots, page 0 shows items 0 to 2. Page 1 shows items
                // 3 and 4 in slots 0 and 1, and slot 2 stays as ResetResults left it.
                if ((this._pageIndex * _marketResults.Length + i) < this._items.Count)
                {
                    MarketItem item = this._items[(this._pageIndex * _marketResults.Length) + i];

                    this._marketResults[i].Show(item.Title, item.Description, item.Rating, item.Category, item.Price, item.Date);
                }
            }
        }

        public void OnPreviousResultsPage()
        {
            if (this.CanGoToPreviousPage())
            {
                this._pageIndex--;

                this.ResetResults();
                this.ShowPage();

                // Focus returns to the first result so that navigation starts from the top of the
                // new page.
                this._resultsFirstSelectable.Select();
            }
        }

        public void OnNextResultsPage()
        {
            if (this.CanGoToNextPage())
            {
                this._pageIndex++;

                this.ResetResults();
                this.ShowPage();

                this._resultsFirstSelectable.Select();
            }
        }

        private bool CanGoToPreviousPage()
        {
            return _pageIndex > 0;
        }

        private bool CanGoToNextPage()
        {
            // Float division before Ceil rounds a partial page up: 5 items over 3 slots gives 2
            // pages, so only page 0 can go forward. With no items the count is 0 and there is no
            // next page.
            float pageCount = Mathf.Ceil((float)this._items.Count / this._marketResults.Length);

            return _pageIndex < pageCount - 1;
        }

        private void PrepareLeftPanelButtons()
        {
            foreach (LeftPanelOption button in this._leftPanelOptions)
            {
                // Every button gets the shared colors, reports its choice to
                // OnMarketCategorySelected and starts deselected.
                button.SetColor(this._textOverColor, _textNotOverColor, _backSelectedColor, _backNotSelectedColor);
                button.OnChooseCategory += OnMarketCategorySelected;
                button.Deselect();
            }
        }

        private void OnCategoryTrigger()
        {
            // Focus goes to the button for the current category, or to the first button if none
            // matches; more than one match would make SingleOrDefault throw.
            LeftPanelOption categorySelected = _leftPanelOptions.Where(k => k.GetCategory() == this._category).SingleOrDefault();

            if (categorySelected != null)
            {
                categorySelected.Select();
                return;
            }

            this._leftPanelOptions.First().Select();
        }

        private void OnMarketLetterFilterApplied(MarketFilterLetterEnum filter)
        {
            this._letterFilter = filter;

            // Deselects every other option and leaves the one whose letter matches in its own
            // state.
            foreach (FilterOption option in _filters.Where(k => k.GetFilter() != filter))
            {
                option.OnDeselectFilter();
            }
        }

        private void OnMarketCategorySelected(MarketCategoryMenuEnum marketCategory)
        {
            this._category = marketCategory;

            // Deselects the other buttons and redraws the filters so that their state matches the
            // stored letter.
            foreach (LeftPanelOption option in this._leftPanelOptions.Where(k => k.GetCategory() != marketCategory))
            {
                option.Deselect();
            }

            this.ShowFilters();
        }

        void OnDestroy()
        {
            this._isDisposed = true;
        }

        public IEnumerator WaitForClose()
        {
            // Yields once per frame until OnDestroy has run, so the caller's coroutine resumes
            // only after the screen is gone.
            while (!this._isDisposed)
            {
                yield return null;
            }
        }
    }
}
