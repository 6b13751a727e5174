/*
 * Drives a two-axis carousel menu: a row of panel buttons runs across, and for the selected panel
 * a column of item elements runs below. Toogle opens or closes it. OnOpen keeps only the context's
 * panels that have a visible item, then ShowMainPanelButtons spawns one panel button per frame and
 * calls ShowPanel. ShowPanel lays out the row and starts ShowButtonsForThisPanel, which rebuilds
 * the column one element per frame. Arrow keys in Update move _indexPanel and _indexButtons, and
 * OnSubmit runs the selected element. _ready is cleared while elements are rebuilt or a popup is
 * open, so key presses wait until the layout is complete.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Business.MenuBarOptions;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.MenuBar;
using Assets.Scripts.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Crossbar
{
    public class CrossBarComponent : AbstractContextualBarComponent
    {
        #region Serialized Variables
        /// <summary>
        /// Slots that panel buttons and item elements are moved into. The selected panel sits in
        /// horizontal slot 1 and the selected item in vertical slot 2; elements whose computed slot
        /// falls outside an array are hidden.
        /// </summary>
        [SerializeField] private LayoutGridElement[] _horizontalPanelPlaceHolders;
        [SerializeField] private LayoutGridElement[] _verticalPanelPlaceHolders;
        [SerializeField] private GameObject _horizontalPanelButtonPrefab;
        [SerializeField] private GameObject _verticalPanelButtonPrefab;

        [SerializeField] private Transform _horizontalPanel;
        [SerializeField] private Transform _verticalPanel;

        [SerializeField] private Canvas _canvas;

        [SerializeField] private Text _versionText;
        [SerializeField] private Text _serverText;
        [SerializeField] private Text _collectionText;
        #endregion

        #region Private Variables
        /// <summary>
        /// Panels of the current context that have at least one visible item, rebuilt on each open.
        /// Indexes into it match _horizontalPanelButtons one to one.
        /// </summary>
        private List<MenuBarPanelContext> _panels;

        private int _indexPanel;
        private int _indexButtons;

        private List<CrossBarHorizontalElementComponent> _horizontalPanelButtons;
        private List<CrossBarElementComponent> _verticalPanelElements;

        /// <summary>
        /// False while elements are being spawned or a popup is open; Update ignores arrow keys
        /// until it is set back.
        /// </summary>
        private bool _ready;
        #endregion 

        #region Methods


        private void Start()
        {
            _versionText.text = UnityVersion.Version;
            // The bar starts hidden. The canvas flag and IsVisible are kept in step here and in
            // OnOpen and OnClose.
            IsVisible = _canvas.enabled = false;
        }

        public override void OnClose(bool forceClose = false)
        {
            DestroyAllElements();

            IsVisible = _canvas.enabled = false;
            GetComponent<ViewComponent>().FocusOut();
        }

        public override void Reset()
        {
        }

        public override void Toogle(MenuBarContextHolder ctxHolder = null, bool contextualOnly = false)
        {
            //Take the context in arg if not null else take the default.
            if (ctxHolder != null) 
            {
                Context = MenuBarContexts.Get(ctxHolder.ContextType);
                if (Context == null) return;
                if (Context.Panels == null) return;

                if (contextualOnly)
                {
                    // MenuBarContexts.Get builds a new context on each call, so only this one
                    // loses its non-contextual panels; a toggle without a holder reopens it as is.
                    Context.Panels.RemoveAll(p => !p.IsContextualPanel);
                }

                Context.Source = ctxHolder.Source;
            }

            // A visible bar is closed whatever context was passed. A hidden one opens only when
            // the context has at least one panel; without a holder, the Context already held is
            // reused.
            if (IsVisible)
            {
                OnClose();
            }
            else if (Context.Panels.Count > 0)
            {
                OnOpen();
            }
        }

        public void Update()
        {
            // Arrow keys are read only while the bar is shown and the current column has finished
            // building.
            if (!_ready || !IsVisible) return;

            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                // The index may step out of range here; ShowPanel and UpdateVerticalElements wrap
                // it and treat that step as a wrap-around.
                _indexPanel++;
                ShowPanel(false);
            }

            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                _indexPanel--;
                ShowPanel(false);
            }

            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                _indexButtons++;
                UpdateVerticalElements();
            }

            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                _indexButtons--;
                UpdateVerticalElements();
            }
        }

        public void OnSubmit()
        {
            StartCoroutine(OnSubmitCoroutine());
        }

        private IEnumerator OnSubmitCoroutine()
        {
            // A popup element blocks navigation until its popup closes; other elements run their
            // click action at once.
            var popup = _verticalPanelElements[_indexButtons].GetPopup();

            if (popup != null)
            {
                _ready = false;

                popup.Show();

                yield return popup.WaitForClose();

                _ready = true;
            }
            else
                _verticalPanelElements[_indexButtons].OnClick();
        }


        private void UpdateVerticalElements()
        {
            // niceSide marks a step that wrapped from one end to the other. Movement animation is
            // then turned off, so elements jump into place instead of sweeping across the whole
            // list.
            bool niceSide = false;

            if (_indexButtons < 0 || _indexButtons > _verticalPanelElements.Count - 1)
            {
                niceSide = true;
            }

            // Mathf.Repeat wraps the index into the list: with 5 elements, -1 becomes 4 and 5
            // becomes 0.
            _indexButtons = (int)Mathf.Repeat(_indexButtons, _verticalPanelElements.Count);

            for (int i = 0; i < _verticalPanelElements.Count; i++)
            {
                // Slot for element i, keeping the selected element in slot 2 with two neighbours
                // above it. With _indexButtons 3, element 1 lands in slot 0, element 3 in slot 2,
                // and element 5 in slot 4 if that many slots exist.
                int d = i - _indexButtons + 2;

                if (d >= 0 && d < _verticalPanelPlaceHolders.Length)
                {
                    _verticalPanelElements[i].SetGridData(_verticalPanelPlaceHolders[d].RelativePosition, _verticalPanelPlaceHolders[d].RelativeScale, !niceSide); //We invert the animation to create the infinite
                    if (!_verticalPanelElements[i].IsActive())
                    {
                        _verticalPanelElements[i].SetActive(true, !niceSide); //We invert the animation to create the infinite
                    }
                    _verticalPanelElements[i].SetSelected(d == 2);
                }
                else
                {
                    _verticalPanelElements[i].SetSelected(false);
                    _verticalPanelElements[i].SetActive(false, !niceSide);
                } //We invert the animation to create the infinite
            }
        }

        private void ShowPanel(bool fromOpening)
        {
            bool niceSide = false;

             if (_indexPanel < 0 || _indexPanel > _horizontalPanelButtons.Count - 1)
             {
                niceSide = true;
             }


            // Same wrap as the column, applied to the panel buttons.
            _indexPanel = (int)Mathf.Repeat(_indexPanel, _horizontalPanelButtons.Count);

            // A newly shown panel starts with its first item selected, matching the column that
            // ShowButtonsForThisPanel lays out.
            _indexButtons = 0;

            for (int i = 0; i < _horizontalPanelButtons.Count; i++)
            {
                // The selected panel goes to slot 1, leaving one neighbour on its left. With
                // _indexPanel 2, button 1 lands in slot 0 and button 2 in slot 1.
                int d = i - _indexPanel + 1;

                if (d >= 0 && d < _horizontalPanelPlaceHolders.Length)
                {
                    // On the first layout after opening, buttons are placed directly instead of
                    // animating from their spawn position.
                    _horizontalPanelButtons[i].SetTransform(_horizontalPanelPlaceHolders[d].transform.position, _horizontalPanelPlaceHolders[d].GetScale(), !niceSide && !fromOpening);
                    if (!_horizontalPanelButtons[i].IsActive())
                    {
                        _horizontalPanelButtons[i].SetActive(true, !niceSide);
                    }
                    _horizontalPanelButtons[i].SetSelected(d == 1);
                }
                else
                {
                    _horizontalPanelButtons[i].SetSelected(false);
                    _horizontalPanelButtons[i].SetActive(false, !niceSide);
                }
            }

            StartCoroutine(ShowButtonsForThisPanel());
        }

        private IEnumerator ShowButtonsForThisPanel()
        {
            // Rebuilds the item column for the selected panel one element per frame, after
            // destroying the previous column.
            _ready = false;
            DestroyVerticalElements();

            // Starts at 2 so the first visible item takes the selected slot, matching
            // _indexButtons 0. Items past the last slot are created hidden.
            int index = 2;

            foreach (MenuBarItem it in _panels[_indexPanel].Items)
            {

                // Items with no IsVisible delegate count as visible, the same rule as OnOpen's
                // panel filter.
                if (it.IsVisible == null || it.IsVisible())
                {
                    CrossBarElementComponent element = Instantiate(_verticalPanelButtonPrefab, _verticalPanel).GetComponent<CrossBarElementComponent>();

                    element.InitItem(it);
                    element.SetGridHandler(_canvas.GetComponent<LayoutGridHandler>());

                    if (index < _verticalPanelPlaceHolders.Length)
                    {
                        element.SetGridData(_verticalPanelPlaceHolders[index].RelativePosition, _verticalPanelPlaceHolders[index].RelativeScale, false);
                        element.SetSelected(index == 2);
                        element.SetActive(true, true);
                    }
                    else
                    {
                        element.SetSelected(false);
                        element.SetActive(false, true);
                    }

                    _verticalPanelElements.Add(element);
                    index++;

                    yield return null;
                }

            }
            _ready = true;
        }

        public void OnOpen()
        {
            // The bar opens only while the controller, when one exists, is in CONSULTATION state.
            if ((ZappitiController.Instance) != null)
            {
                if (ZappitiController.Instance.ControllerState != ControllerState.CONSULTATION)
                {
                    return;
                }
            }
            _ready = false;
            GetComponent<ViewComponent>().FocusIn();
            // InitPanels replaces _panels with a new empty list, so each open refills it from
            // scratch below.
            InitPanels();

            DestroyHorizontalElements();

            foreach (MenuBarPanelContext p in Context.Panels)
            {
                if (p == null)
                {
                    continue;
                }

                if (p.Items == null)
                {
                    continue;
                }

                // A panel is kept only if it has at least one non-null item that is visible now.
                if (p.Items.Any(barItem => barItem != null && (barItem.IsVisible == null || barItem.IsVisible())))
                {
                    this._panels.Add(p);
                }

            }

            // The first panel flagged HasFocusOnStart is selected; otherwise the first panel is.
            var currentPanel = _panels.Where(k => k.HasFocusOnStart).FirstOrDefault();

            if (currentPanel == null)
            {
                _indexPanel = 0;
            }
            else
            {
                _indexPanel = _panels.IndexOf(currentPanel);
            }


            UpdateServerAndCollectionText();

            IsVisible = _canvas.enabled = true;

            var assembly = Assembly.GetAssembly(typeof(IMenuBarOption));

            var types =
                (from t in assembly.GetTypes()
                 where t.Name.EndsWith("Option")
                 select t);


            foreach (var type in types)
            {
                var itemName = type.Name.Split('.').Last().Replace("Option", "");
                try
                {
                    var typeCheck = Enum.Parse(typeof(MenuBarItemsEnum), itemName);
                }
                catch (Exception)
                {

                }
            }


            // Panel buttons are created over several frames. ShowMainPanelButtons ends with
            // ShowPanel(true), which starts the column build.
            StartCoroutine(ShowMainPanelButtons());
        }

        private void InitPanels()
        {
            // The button list is created once and then reused; DestroyHorizontalElements empties
            // it.
            if (_horizontalPanelButtons == null)
            {
                _horizontalPanelButtons = new List<CrossBarHorizontalElementComponent>();
            }

            _panels = new List<MenuBarPanelContext>();
        }

        private void DestroyHorizontalElements()
        {
            foreach (var btn in _horizontalPanelButtons)
            {
                Destroy(btn.gameObject);
            }

            _horizontalPanelButtons.Clear();
        }

        private void DestroyVerticalElements()
        {
            // The column list is created here on first use. ShowButtonsForThisPanel calls this
            // before adding to it.
            if (_verticalPanelElements == null)
            {
                _verticalPanelElements = new List<CrossBarElementComponent>();
            }

            foreach (var elmt in _verticalPanelElements)
            {
                Destroy(elmt.gameObject);
            }

            _verticalPanelElements.Clear();
        }

        private void DestroyAllElements()
        {
            DestroyHorizontalElements();
            DestroyVerticalElements();
        }

        private IEnumerator ShowMainPanelButtons()
        {
            int index = 0;

            // Spawns one panel button per kept panel, in _panels order, so both lists share
            // indexes.
            foreach (MenuBarPanelContext p in _panels)
            {
                CrossBarHorizontalElementComponent ele = Instantiate(_horizontalPanelButtonPrefab, _horizontalPanel).GetComponent<CrossBarHorizontalElementComponent>();
                ele.Init(p.IconResources, p.Title);
                _horizontalPanelButtons.Add(ele);

                index++;

                yield return null;
            }

            ShowPanel(true);
        }

        private void UpdateServerAndCollectionText()
        {
            _serverText.text = ZappitiBusiness.Instance.Configuration.ServerName;
            _collectionText.text = ZappitiBusiness.Instance.Configuration.LastCollectionUsedAlias;
        }

        #endregion
    }
}
