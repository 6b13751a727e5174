/*
 * Runs a virtualized scroll list on a Unity ScrollRect. A small pool of element components is
 * created from a template and rebound to model indices as the view moves, so only about one
 * viewport of items plus six spares exists at a time. Awake must run before Init, which stores the
 * template and data context and clears the content. Add, Remove or NeedRefresh then rebuild the
 * pool through Refresh. Each FixedUpdate runs any pending refresh and moves elements that fell
 * outside the visible window onto the indices now needed. Child trigger selectables drive
 * PreviousIndex, NextIndex and the exit methods, which pass focus through NavigationController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Components.ScrollList
{
    /// <summary>
    /// T is the model bound to each element. TDataContext is a shared object handed in by Init and
    /// exposed as DataContext.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollListComponent<T, TDataContext> : MonoBehaviour
    {
        /// <summary>
        /// When false, PreviousIndex and NextIndex return without moving the selection.
        /// </summary>
        public bool CanChangeIndex = true;
        /// <summary>
        /// Checked only on the first Refresh that finds no selection; it then selects the first
        /// pooled item.
        /// </summary>
        public bool FocusOnInit = true;
        /// <summary>
        /// Read in Awake to lock the ScrollRect to one axis and to choose which triggers step
        /// through items and which leave the list.
        /// </summary>
        public bool IsVertical = true;
        /// <summary>
        /// Passed to NavigationController whenever focus moves, whether inside an item or out of
        /// the list.
        /// </summary>
        public ViewComponent View;

        /// <summary>
        /// Used only by horizontal seeks: when set, it receives the computed offset and the
        /// scrollable width, and the scroll position is left for it to apply.
        /// </summary>
        public Action<float, float> OnSeek;
        /// <summary>
        /// Cleared after the first automatic selection, so later refreshes never reselect the first
        /// item on their own.
        /// </summary>
        private bool _firstRefresh = true;
        /// <summary>
        /// Child tagged entrance. Its navigation targets act as the list's exits. FixedUpdate and
        /// the exit methods dereference it, so that child must exist.
        /// </summary>
        private TriggerSelectableComponent _entranceListTrigger;

        // Useful when we need to show an empty list
        // We need to display a message to the user
        public bool DisplayEmptyMessageAtStart;
        /// <summary>
        /// Window indices that no pooled element holds, recomputed by CheckDisplayedElements.
        /// </summary>
        private List<int> _indexToDisplay;

        private List<T> _models;

        /// <summary>
        /// Template for pooled items. Its RectTransform size is the item height or width used in
        /// all layout math.
        /// </summary>
        private GameObject _itemPrefab;

        // linkage the attached UI RectTransform
        private RectTransform _rectTransform;

        // pool: we don't spawn all elements here to save computational power
        private List<AbstractScrollListElementComponent<T, TDataContext>> _pool;


        // Used to manage selection states.
        private AbstractScrollListElementComponent<T, TDataContext> _selectedItem;

        /// <summary>
        /// Set by NeedRefresh and consumed on the next FixedUpdate.
        /// </summary>
        private bool _toRefresh;

        /// <summary>
        /// Added around the items in the content size; horizontal seeks also offset by it.
        /// </summary>
        public RectOffset Padding;
        public bool IsEmpty => _models == null || !_models.Any();
        /// <summary>
        /// Shown when Refresh sees zero models, hidden otherwise.
        /// </summary>
        public Text EmptyListMessage { get; set; }
        public ScrollRect ScrollRect { get; set; }


        public TriggerSelectableComponent OnUp { get; set; }
        public TriggerSelectableComponent OnDown { get; set; }
        public TriggerSelectableComponent OnLeft { get; set; }
        public TriggerSelectableComponent OnRight { get; set; }
        /// <summary>
        /// Returns the first pooled instance, not the template given to Init, and null while the
        /// pool is empty.
        /// </summary>
        public GameObject ItemPrefab => _pool?.FirstOrDefault()?.gameObject;


        public TDataContext DataContext { get; private set; }

        /// <summary>
        /// Reads the template's sizeDelta on every call, so it follows any UpdatePrefabSize change.
        /// </summary>
        private float PrefabHeight => _itemPrefab.GetComponent<RectTransform>().sizeDelta.y;
        private float PrefabWidth => _itemPrefab.GetComponent<RectTransform>().sizeDelta.x;

        /// <summary>
        /// Writes into the template object passed to Init, so all later layout, seeking and pool
        /// sizing use the new size.
        /// </summary>
        public void UpdatePrefabSize(Vector2 newSizeDelta)
        {
            _itemPrefab.GetComponent<RectTransform>().sizeDelta = newSizeDelta;
        }

        // Called when the focus change to another item.
        // Used for example to lock the currently selected item in scrolling list
        public Action<T> OnSelectionChanged { get; set; }
        // Keep track of the last index selected
        public int IndexSelected { get; private set; }

        /// <summary>
        /// Assigning the same element does nothing. Assigning null only unfocuses the old element,
        /// leaving IndexSelected unchanged and raising no OnSelectionChanged.
        /// </summary>
        public AbstractScrollListElementComponent<T, TDataContext> SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (_selectedItem == value)
                {
                    return;
                }

                if (_selectedItem != null)
                {
                    _selectedItem.Unfocused();
                }

                _selectedItem = value;
                if (_selectedItem != null)
                {
                    _selectedItem.Focused();
                    IndexSelected = _selectedItem.Index;

                    if (OnSelectionChanged != null)
                        OnSelectionChanged(_selectedItem.Model);
                }
            }
        }

        /// <summary>
        /// Returns the live pool list itself; its elements are rebound in place as the list
        /// scrolls.
        /// </summary>
        public List<AbstractScrollListElementComponent<T, TDataContext>> GetPool()
        {
            return _pool;
        }

        /// <summary>
        /// Returns the same list instance that Add and Remove modify.
        /// </summary>
        public List<T> GetModels()
        {
            return _models;
        }

        /// <summary>
        /// Only swaps the list. Pooled elements keep their old bindings and the content size stays
        /// unchanged until Refresh or NeedRefresh runs.
        /// </summary>
        public void UpdateModels(List<T> newModels)
        {
            _models = newModels;
        }

        /// <summary>
        /// Must run before Init, Clear and Refresh, which rely on ScrollRect and _rectTransform set
        /// here.
        /// </summary>
        public void Awake()
        {
            ScrollRect = gameObject.GetComponent<ScrollRect>();

            ScrollRect.horizontal = !IsVertical;
            ScrollRect.vertical = IsVertical;
            // For a horizontal list the sensitivity sign is flipped, reversing the direction a
            // wheel delta moves the content.
            if (!IsVertical)
                ScrollRect.scrollSensitivity *= -1;
        
            _rectTransform = gameObject.GetComponent<RectTransform>();

            // Takes the first active Text on this object or its children. Refresh and the check
            // below dereference it, so one must exist.
            EmptyListMessage = GetComponentInChildren<Text>();

            // Get Selectable behaviors
            var childrenSelectableBehaviors = GetComponentsInChildren<TriggerSelectableComponent>();
            foreach (var child in childrenSelectableBehaviors)
            {
                // Tags match case-insensitively. If several children share a tag, the last one
                // found wins; other tags are ignored.
                switch (child.tag.ToLowerInvariant())
                {
                    case ("entrance"):
                        _entranceListTrigger = child;
                        break;
                    case ("triggerup"):
                        OnUp = child;
                        break;
                    case ("triggerdown"):
                        OnDown = child;
                        break;
                    case ("triggerleft"):
                        OnLeft = child;
                        break;
                    case ("triggerright"):
                        OnRight = child;
                        break;
                }
            }

            // Must follow the tag scan, because it only binds triggers that were found.
            SetNavigationActions();

            if (!DisplayEmptyMessageAtStart)
            {
                EmptyListMessage.enabled = false;
            }
        }

        /// <summary>
        /// The entrance trigger calls OnEntrance; the four direction triggers get their actions
        /// from the orientation.
        /// </summary>
        private void SetNavigationActions()
        {
            if (_entranceListTrigger != null)
            {
                _entranceListTrigger.OnSelected = OnEntrance;
            }

            if (IsVertical)
            {
                SetVerticaleNavigationActions();
            }
            else
            {
                SetHorizontalNavigationActions();
            }
        }

        /// <summary>
        /// Horizontal list: left and right step through items, up and down leave the list.
        /// </summary>
        private void SetHorizontalNavigationActions()
        {
            if (OnUp != null)
            {
                OnUp.OnSelected = ExitOnUp;
            }

            if (OnDown != null)
            {
                OnDown.OnSelected = ExitOnDown;
            }

            if (OnLeft != null)
            {
                OnLeft.OnSelected = PreviousIndex;
            }

            if (OnRight != null)
            {
                OnRight.OnSelected = NextIndex;
            }
        }

        /// <summary>
        /// Vertical list: up and down step through items, left and right leave the list.
        /// </summary>
        private void SetVerticaleNavigationActions()
        {
            if (OnUp != null)
            {
                OnUp.OnSelected = PreviousIndex;
            }

            if (OnDown != null)
            {
                OnDown.OnSelected = NextIndex;
            }

            if (OnLeft != null)
            {
                OnLeft.OnSelected = ExitOnLeft;
            }

            if (OnRight != null)
            {
                OnRight.OnSelected = ExitOnRight;
            }
        }

        /// <summary>
        /// Does nothing while the pool is empty. Otherwise it scrolls to the first item or to the
        /// previous selection, and focuses the selectable nearest the list's top-left corner.
        /// </summary>
        public void OnEntrance()
        {
            if (_pool == null || _pool.Count < 1)
                return;

            if (SelectedItem == null)
            {
                SeekIndex(0);
                CheckDisplayedElements();
                // Seek and a rebind run first so the target index has a bound view before the pool
                // is searched for it.
                SelectedItem = _pool.FirstOrDefault(k => k.Index == 0);
                SetCloserSelectable(SelectedItem, true);
            }
            else
            {
                SeekIndex(_selectedItem.Index);
                SelectedItem = _pool.FirstOrDefault(k => k.Index == _selectedItem.Index);
                SetCloserSelectable(SelectedItem, true);
            }
        }

        // This should be called before anything
        public void Init(GameObject itemPrefab, TDataContext datacontext)
        {
            // Clear needs the ScrollRect found in Awake. The model list starts empty and the pool
            // is rebuilt on the next Refresh.
            _itemPrefab = itemPrefab;
            DataContext = datacontext;
            _models = new List<T>();
            Clear();
        }

        /// <summary>
        /// Ignored before Init or when null is passed; otherwise it appends and rebuilds at once.
        /// </summary>
        public void Add(params T[] models)
        {
            if (_models == null || models == null)
                return;

            _models.AddRange(models);
            Refresh();
        }

        /// <summary>
        /// Rebuilds only when the model was present; List.Remove drops just its first occurrence.
        /// </summary>
        public void Remove(T model)
        {
            if (_models.Remove(model))
                Refresh();
        }

        public int GetTotalSize()
        {
            return _models.Count;
        }

        /// <summary>
        /// Item count covers the viewport along the scroll axis plus six spares, capped at the
        /// model count. Example: viewport 500 and item 100 give ceil(5) + 6 = 11, or 4 with only 4
        /// models. Any exception is logged and yields 0, so no items get created.
        /// </summary>
        private int GetPoolSize()
        {
            var returnValue = 0;

            try
            {
                if (IsVertical)
                {
                    returnValue =
                        (int) Mathf.Min(Mathf.Ceil(_rectTransform.sizeDelta.y / PrefabHeight) + 6, _models.Count);
                }
                else
                {
                    returnValue =
                        (int) Mathf.Min(Mathf.Ceil(_rectTransform.sizeDelta.x / PrefabWidth) + 6, _models.Count);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

            return returnValue;
        }

        /// <summary>
        /// Destroys every child of the content, not only pooled items, and empties the pool; the
        /// models are kept.
        /// </summary>
        public void Clear()
        {
            if (ScrollRect == null || ScrollRect.content == null)
                return;

            foreach (Transform child in ScrollRect.content.transform)
                Destroy(child.gameObject);

            _pool?.Clear();
        }

        // Sometimes we can't call refresh directly
        public void NeedRefresh()
        {
            _toRefresh = true;
        }

        /// <summary>
        /// Rebinds pooled element i to model i, trims or grows the pool to GetPoolSize, resizes the
        /// content and settles selection. Indices restart from 0, so the pool shows the first
        /// models until CheckDisplayedElements moves it to the scroll window.
        /// </summary>
        public void Refresh()
        {
            if (_pool == null)
                _pool = new List<AbstractScrollListElementComponent<T, TDataContext>>();

            //update the existing pool and cleanup the extra elements if some
            for (var i = 0; i < _pool.Count; ++i)
            {
                if (i < _models.Count)
                {
                    _pool[i].Set(_models[i], i, this);
                    // All four direction triggers are dereferenced here and below, so each must
                    // have been found in Awake.
                    _pool[i].SetNavigation(OnUp.Selectable, OnDown.Selectable, OnLeft.Selectable, OnRight.Selectable);
                    _pool[i].Unfocused();
                }
                else
                {
                    Destroy(_pool[i].gameObject);
                    _pool.RemoveAt(i);
                    // Step back so the element that shifted into slot i is not skipped.
                    --i;
                }
            }

            //update the pool to the new size if necessary
            for (var i = _pool.Count; i < GetPoolSize(); ++i)
            {
                // GetPoolSize is re-evaluated on each pass; new items continue with the models
                // after the rebound ones.
                AbstractScrollListElementComponent<T, TDataContext> newItem = null;

                newItem = GUIHelper.Instanciate<AbstractScrollListElementComponent<T, TDataContext>>(_itemPrefab, ScrollRect.content.gameObject);

                newItem.Set(_models[i], i, this);
                newItem.SetNavigation(OnUp.Selectable, OnDown.Selectable, OnLeft.Selectable, OnRight.Selectable);
                newItem.Unfocused();
                _pool.Add(newItem);
            }

            if (_models.Count == 0)
                EmptyListMessage.enabled = true;
            else
            {
                EmptyListMessage.enabled = false;
                // Copies the live item's size onto the template, so layout uses the size of the
                // instantiated items.
                UpdatePrefabSize(_pool.FirstOrDefault().GetComponent<RectTransform>().sizeDelta);
                ForceRecalculateContent();
            }

            //check for selected item
            if (_pool.Count > 0 && SelectedItem == null)
            {
                // Reached only while nothing is selected. The first item is picked automatically
                // only once, but the scroll reset below happens on every such refresh.
                if (_firstRefresh && FocusOnInit)
                {
                    SelectedItem = _pool[0];
                    SelectedItem.Focused();
                    _firstRefresh = false;
                }

                // By default, scroll position is set at the top
                if (IsVertical)
                {
                    // In Unity, vertical position 1 is the top and horizontal position 0 is the
                    // left edge.
                    ScrollRect.verticalNormalizedPosition = 1;
                }
                else
                {
                    ScrollRect.horizontalNormalizedPosition = 0;
                }
                    
            }

            // With no selection this returns at once.
            SetCloserSelectable(SelectedItem, true);
        }

        /// <summary>
        /// Content length is models times item size plus padding; its cross size is the viewport
        /// minus padding. Example: 20 models of height 100 with 10 vertical padding give a height
        /// of 2010.
        /// </summary>
        public void ForceRecalculateContent()
        {
            if (IsVertical)
            {
                ScrollRect.content.sizeDelta = new Vector2(ScrollRect.viewport.sizeDelta.x - Padding.horizontal,
                    _models.Count * PrefabHeight + Padding.vertical);
            }
            else
            {
                ScrollRect.content.sizeDelta =
                    new Vector2(_models.Count * PrefabWidth + Padding.horizontal,
                        ScrollRect.viewport.sizeDelta.y - Padding.vertical);
            }
        }

        /// <summary>
        /// Re-lays each pooled element at its current Index without rebinding models.
        /// </summary>
        public void ForceRecalculatePositions()
        {
            for (var i = 0; i < _pool.Count; ++i)
                _pool[i].SetPosition(_pool[i].Index);
        }

        public void FixedUpdate()
        {
            // A pending refresh runs first, so the window check below sees the rebuilt pool.
            if (_toRefresh)
            {
                _toRefresh = false;
                Refresh();
            }

            // disable messing with navigation in case the list is empty
            if (_models == null || _models.Count == 0 || _pool == null || !_pool.Any())
            {
                if (_entranceListTrigger.Selectable.IsInteractable())
                    _entranceListTrigger.Selectable.interactable = false;
                return;
            }

            if (!_entranceListTrigger.Selectable.IsInteractable())
                _entranceListTrigger.Selectable.interactable = true;

            // Running this every fixed step keeps pooled elements bound to the rows around the
            // current scroll position.
            CheckDisplayedElements();
        }

        /// <summary>
        /// Rebinds elements whose Index lies outside [min, max) onto the missing window indices in
        /// ascending order. Example: window 4 to 14 with elements on 0 to 10 moves elements 0 to 3
        /// onto 11 to 14. Missing indices at or past max, which occur near the list end, are
        /// skipped but still consumed.
        /// </summary>
        private void CheckDisplayedElements()
        {
            if (_models == null || _models.Count == 0)
                return;

            if (_pool == null || !_pool.Any())
                return;

            float max;
            float min;
            _indexToDisplay = GetIndexToDisplay(out max, out min);

            var indexToDisplayIter = 0;
            foreach (var elem in _pool.Where(k => k.Index >= max || k.Index < min))
            {
                if (indexToDisplayIter >= _indexToDisplay.Count())
                    return;

                if (_indexToDisplay[indexToDisplayIter] < max)
                {
                    elem.Set(_models[_indexToDisplay[indexToDisplayIter]], _indexToDisplay[indexToDisplayIter], this);
                }

                indexToDisplayIter++;
            }
        }


        /// <summary>
        /// Lerps the viewport centre's distance from the content start by scroll position, divides
        /// by item size for the centred row, and opens a pool-sized window around it. Example:
        /// viewport 500, item 100, content 2000, pool 11, vertical position 0.5: centre 1000, row
        /// 10, min = Round(4.5) = 4 (halves round to even), max = 15.
        /// </summary>
        private List<int> GetIndexToDisplay(out float max, out float min)
        {
            float first;
            if (IsVertical)
            {
                var min1 = _rectTransform.sizeDelta.y / 2;
                var max1 = Mathf.Max(ScrollRect.content.sizeDelta.y - _rectTransform.sizeDelta.y / 2,
                    _rectTransform.sizeDelta.y / 2);
                // Vertical position 1 is the top, so it is inverted to measure downward.
                first = Mathf.Floor(Mathf.Lerp(min1, max1, 1.0f - ScrollRect.verticalNormalizedPosition) / PrefabHeight);
            }
            else
            {
                var min2 = _rectTransform.sizeDelta.x / 2;
                var max2 = Mathf.Max(ScrollRect.content.sizeDelta.x - _rectTransform.sizeDelta.x / 2,
                    _rectTransform.sizeDelta.x / 2);
                first = Mathf.Floor(Mathf.Lerp(min2, max2, ScrollRect.horizontalNormalizedPosition) / PrefabWidth);
            }

            // min is clamped at 0 and max at the model count. The range below is not clamped, so
            // indices past max can appear in the result.
            min = Mathf.Max(0, Mathf.Round(first - _pool.Count / 2f));
            max = Mathf.Min(_models.Count, min + _pool.Count);
            var result = Enumerable.Range((int)min, _pool.Count).Except(_pool.Select(k => k.Index)).ToList();

            return result;
        }

        public bool SeekPercent(float percent)
        {
            if (_models == null)
                return false;

            // Exactly 1 maps to the last index, and 0.5 of 20 models maps to 10. Negative
            // fractions or fractions above one fall outside and return false without scrolling.
            var item = percent == 1 ? _models.Count - 1 : (int) (_models.Count * percent);

            if (item < 0)
                return false;

            if (item >= _models.Count)
                return false;

            SeekIndex(item);

            return true;
        }

        /// <summary>
        /// Only the scroll position changes here; rebinding waits for CheckDisplayedElements.
        /// </summary>
        public void SeekIndex(int index)
        {
            if (IsVertical)
                SeekVerticalScroll(index);
            else
                SeekHorizontalScroll(index);
        }

        /// <summary>
        /// Aligns the item's top with the viewport top if it is above, or the bottoms if it is
        /// below, and does nothing if it is fully visible. Example: content 2000, viewport 500,
        /// item 100, at the top: seeking 7 gives pos 2000 - 700 - 100 = 1200, position 1200 / 1500
        /// = 0.8, viewport bottom at 800.
        /// </summary>
        private void SeekVerticalScroll(int index)
        {
            var listHeight = Mathf.Max(0.0f, ScrollRect.content.sizeDelta.y - _rectTransform.sizeDelta.y);

            // Content no taller than the viewport cannot scroll, and the division below would be
            // by zero.
            if (Mathf.Approximately(listHeight, 0.0f))
            {
                ScrollRect.verticalNormalizedPosition = 1;
                return;
            }

            var min = _rectTransform.sizeDelta.y / 2;
            var max = Mathf.Max(ScrollRect.content.sizeDelta.y - _rectTransform.sizeDelta.y / 2,
                _rectTransform.sizeDelta.y / 2);
            // Viewport centre measured from the content top.
            var viewHeight = Mathf.Lerp(min, max, 1.0f - ScrollRect.verticalNormalizedPosition);

            var pos = ScrollRect.content.sizeDelta.y - index * PrefabHeight;

            if (viewHeight - _rectTransform.sizeDelta.y / 2 > index * PrefabHeight)
                pos -= _rectTransform.sizeDelta.y;
            else if (viewHeight + _rectTransform.sizeDelta.y / 2 <
                     (index + 1) * PrefabHeight)
                pos -= PrefabHeight;
            else
                return;

            ScrollRect.verticalNormalizedPosition = Mathf.Clamp(pos / listHeight, 0.0f, 1.0f);
        }

        /// <summary>
        /// Uses the same alignment as the vertical case, measured from the left with padding. An
        /// item left of view ends at the viewport's left edge. For one past the right, the
        /// viewport's right edge lands at the item's right plus horizontal padding.
        /// </summary>
        private void SeekHorizontalScroll(int index)
        {
            var listWidth = Mathf.Max(0.0f, ScrollRect.content.sizeDelta.x - _rectTransform.sizeDelta.x);
            if (Mathf.Approximately(listWidth, 0.0f))
            {
                ScrollRect.horizontalNormalizedPosition = 0;
                return;
            }

            var min = _rectTransform.sizeDelta.x / 2;
            var max = Mathf.Max(ScrollRect.content.sizeDelta.x - _rectTransform.sizeDelta.x / 2,
                _rectTransform.sizeDelta.x / 2);
            var viewWidth = Mathf.Lerp(min, max, ScrollRect.horizontalNormalizedPosition);

            var pos = ScrollRect.content.sizeDelta.x - index * PrefabWidth - Padding.horizontal;

            if (viewWidth - _rectTransform.sizeDelta.x / 2 > index * PrefabWidth + Padding.right)
                pos -= _rectTransform.sizeDelta.x - Padding.horizontal;
            else if (viewWidth + _rectTransform.sizeDelta.x / 2 <
                     (index + 1) * PrefabWidth + Padding.left)
                pos -= PrefabWidth;
            else
                return;

            // The position is inverted because horizontal 0 is the left edge.
            if (OnSeek != null)
                OnSeek(pos, listWidth);
            else
                ScrollRect.horizontalNormalizedPosition = 1.0f - Mathf.Clamp(pos / listWidth, 0.0f, 1.0f);
        }

        /// <summary>
        /// At index 0 it exits through the entrance trigger's selectOnUp, even in a horizontal
        /// list; with no target, focus stays inside the item. No rebind runs here, so the previous
        /// index must already be bound in the pool.
        /// </summary>
        public void PreviousIndex()
        {
            if (!CanChangeIndex || _selectedItem == null)
                return;

            if (_selectedItem.Index == 0)
            {
                if (_entranceListTrigger.Selectable.navigation.selectOnUp == null)
                {
                    SetCloserSelectable(SelectedItem);
                    return;
                }

                SelectedItem.Unfocused();
                NavigationController.Instance.SetCurentlyActive(View,
                    _entranceListTrigger.Selectable.navigation.selectOnUp.gameObject);
            }
            else
            {
                SeekIndex(_selectedItem.Index - 1);
                var minusOneElement = _pool.Where(k => k.Index == _selectedItem.Index - 1).FirstOrDefault();
                SelectedItem = minusOneElement;
                SetCloserSelectable(SelectedItem);
                
            }
        }

        /// <summary>
        /// Mirror of PreviousIndex: at the last model it exits through selectOnDown, otherwise it
        /// scrolls to and selects the next index.
        /// </summary>
        public void NextIndex()
        {
            if (!CanChangeIndex || _selectedItem == null)
                return;

            if (_selectedItem.Index == _models.Count - 1)
            {
                if (_entranceListTrigger.Selectable.navigation.selectOnDown == null)
                {
                    SetCloserSelectable(SelectedItem);
                    return;
                }

                SelectedItem.Unfocused();
                NavigationController.Instance.SetCurentlyActive(View,
                    _entranceListTrigger.Selectable.navigation.selectOnDown.gameObject);
            }
            else
            {
                SeekIndex(_selectedItem.Index + 1);
                SelectedItem = _pool.FirstOrDefault(k => k.Index == _selectedItem.Index + 1);
                SetCloserSelectable(SelectedItem);
            }
        }


        /// <summary>
        /// Returns null when no pooled element currently holds that index.
        /// </summary>
        public Transform GetTransformObjectFromPoolByIndex(int index)
        {
            var pool = _pool.FirstOrDefault(k => k.Index == index);
            if (pool == null) return null;
            return pool.transform;
        }

        /// <summary>
        /// The entrance trigger's navigation targets act as the list's neighbours; with none on
        /// this side, focus stays inside the current item. The three methods below follow the same
        /// pattern.
        /// </summary>
        public void ExitOnLeft()
        {
            if (_entranceListTrigger.Selectable.navigation.selectOnLeft == null)
            {
                SetCloserSelectable(SelectedItem);
                return;
            }

            SelectedItem.Unfocused();
            NavigationController.Instance.SetCurentlyActive(View,
                _entranceListTrigger.Selectable.navigation.selectOnLeft.gameObject);
        }

        public void ExitOnRight()
        {
            if (_entranceListTrigger.Selectable.navigation.selectOnRight == null)
            {
                SetCloserSelectable(SelectedItem);
                return;
            }

            SelectedItem.Unfocused();
            NavigationController.Instance.SetCurentlyActive(View,
                _entranceListTrigger.Selectable.navigation.selectOnRight.gameObject);
        }

        public void ExitOnUp()
        {
            if (_entranceListTrigger.Selectable.navigation.selectOnUp == null)
            {
                SetCloserSelectable(SelectedItem);
                return;
            }

            SelectedItem.Unfocused();
            NavigationController.Instance.SetCurentlyActive(View,
                _entranceListTrigger.Selectable.navigation.selectOnUp.gameObject);
        }

        public void ExitOnDown()
        {
            if (_entranceListTrigger.Selectable.navigation.selectOnDown == null)
            {
                SetCloserSelectable(SelectedItem);
                return;
            }

            SelectedItem.Unfocused();
            NavigationController.Instance.SetCurentlyActive(View,
                _entranceListTrigger.Selectable.navigation.selectOnDown.gameObject);
        }


        /// <summary>
        /// Parse selectable component, get the closer element to the one we come from.
        /// The minor it will be, the stronger is the closeness
        /// </summary>
        /// <param name="element"></param>
        /// <param name="ignorePrevious">Focus on the closest UI when we enter on the list (usefull in no defined navigation case). Else we focus the closest UI relative to the current one </param>
        public void SetCloserSelectable(AbstractScrollListElementComponent<T,TDataContext> element, bool ignorePrevious = false)
        {
            if (element == null)
                return;

            GameObject target = null;

            var selectables = element.GetComponentsInChildren<Selectable>();
            // The reference point defaults to the list's top-left world corner (GetWorldCorners
            // order: bottom-left, top-left, top-right, bottom-right).
            var pos1 = Vector3.zero;

            var wordCorners = new Vector3[4];
            if (_rectTransform != null)
            {
                _rectTransform.GetWorldCorners(wordCorners);

                pos1 = wordCorners[1];
            }

            RectTransform rectTransform = null;
            
            // When an item is selected and ignorePrevious is false, distances are measured from
            // that selection instead.
            if (NavigationController.Instance.CurrentSelected != null && !ignorePrevious)
            {
                pos1 = NavigationController.Instance.CurrentSelected.transform.position;
                rectTransform = NavigationController.Instance.CurrentSelected.GetComponent<RectTransform>();
            }
            // Keeps every selectable whose vertical distance equals the smallest, that is, the
            // nearest row; Approximately absorbs float noise.
            var closestSelectables =
                selectables.Where(
                    selectable =>
                        Mathf.Approximately(Mathf.Abs(pos1.y - selectable.transform.position.y),
                            selectables.Min(k => Mathf.Abs(pos1.y - k.transform.position.y)))).ToArray();

            if (rectTransform == null || ignorePrevious)
            {
                target = closestSelectables.FirstOrDefault() == null
                    ? null
                    : closestSelectables.FirstOrDefault().gameObject;
            }
            else
            {
                // Corners 0 and 2 give each rect's left and right x.
                var wordCornersPrevious = new Vector3[4];
                rectTransform.GetWorldCorners(wordCornersPrevious);
                
                float sizeCommonPart = 0;

                foreach (var selectable in closestSelectables)
                {
                    var commonPart = 0f;
                    var wordCorners2 = new Vector3[4];
                    selectable.GetComponent<RectTransform>().GetWorldCorners(wordCorners2);

                    // Overlap is the whole previous width if it lies inside the candidate, the
                    // whole candidate if it lies inside, else the part past an edge. Example:
                    // previous 100 to 200, candidate 150 to 300 gives 50. Disjoint rects count 0.
                    if (wordCornersPrevious[0].x >= wordCorners2[0].x && wordCornersPrevious[2].x <= wordCorners2[2].x)
                        commonPart += Mathf.Abs(wordCornersPrevious[2].x - wordCornersPrevious[0].x);
                    else if (wordCornersPrevious[0].x <= wordCorners2[0].x &&
                             wordCornersPrevious[2].x >= wordCorners2[2].x)
                        commonPart += Mathf.Abs(wordCorners2[2].x - wordCorners2[0].x);
                    else if (wordCornersPrevious[0].x >= wordCorners2[0].x &&
                             wordCornersPrevious[0].x <= wordCorners2[2].x)
                        commonPart += Mathf.Abs(wordCorners2[2].x - wordCornersPrevious[0].x);
                    else if (wordCornersPrevious[2].x >= wordCorners2[0].x &&
                             wordCornersPrevious[2].x <= wordCorners2[2].x)
                        commonPart += Mathf.Abs(wordCornersPrevious[2].x - wordCorners2[0].x);

                    // The first candidate is always taken, so a target exists even at zero
                    // overlap; ties keep the earlier one.
                    if (commonPart > sizeCommonPart || target == null)
                    {
                        sizeCommonPart = commonPart;
                        target = selectable.gameObject;
                    }
                }
            }

            // target stays null when the element has no selectables.
            NavigationController.Instance.SetCurentlyActive(View, target);
        }

        /// <summary>
        /// On an empty list the index is -1, and the call below does nothing.
        /// </summary>
        public void SelectLastElement()
        {
            if (_models != null)
            {
                SelectElementAtIndex(_models.Count - 1);
            }
        }

        /// <summary>
        /// Clamps the index into the model range, scrolls and rebinds so the element exists, then
        /// focuses its nearest selectable before selecting it. Does nothing while the models or the
        /// pool are empty.
        /// </summary>
        public void SelectElementAtIndex(int index)
        {
            if (_models != null && _models.Count > 0 && _pool != null && _pool.Count > 0)
            {
                if (index <= 0)
                {
                    index = 0;
                }
                else
                {
                    index = System.Math.Min(index, _models.Count -1);
                }
                
                SeekIndex(index);
                CheckDisplayedElements();

                var element = _pool.Find(k => k.Index == index);
                
                SetCloserSelectable(element, true);
                SelectedItem = element;
            }
        }
    }
}
