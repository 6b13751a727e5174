/*
 * Places a tooltip popup beside a target UI element and manages sequences of tooltips.
 * TooltipComponent looks up the target's canvas in Start. Every frame it turns and anchors the
 * arrow toward the target and moves the popup to the requested side. For canvases not in overlay
 * mode it works in local coordinates scaled by the screen size relative to 1920 by 1080; otherwise
 * it uses world positions. TooltipSequenceComponent loads tooltip views asynchronously, keyed by
 * tooltip id, and chains sequence members so that leaving one hides it and focuses the next.
 */
using System.Collections;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.ToolTips;
using Assets.Scripts.Models;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers.Applications;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Tooltip
{
    public class TooltipComponent : MonoBehaviour
    {
        public Image LogoImage;
        public Text TooltipText;
        public RectTransform Arrow;
        public RectTransform PopupRectTransform;
        /// <summary>
        /// Element the popup is placed against; its RectTransform is read again every frame, so the
        /// popup follows it.
        /// </summary>
        public GameObject GameObjectTarget;
        public ViewComponent view;
        /// <summary>
        /// Side of the target on which the popup appears; the arrow sits on the popup's opposite
        /// edge, pointing back at the target.
        /// </summary>
        public TooltipPosition Position;
        public bool IsPartOfSequence = false;
        /// <summary>
        /// Tooltip that receives focus after this one loses it in a sequence; set by
        /// DisplaySequence.
        /// </summary>
        public TooltipComponent NextElement;
        /// <summary>
        /// Shown and hidden together with the popup's children in SetVisible.
        /// </summary>
        public GameObject ClickArea;
            
        private RectTransform _targetRect;
        private Vector3 _targetPos;

        private void Start()
        {
            if (GameObjectTarget != null)
            {
                _targetRect = GameObjectTarget.GetComponent<RectTransform>();
            }
            // GetCanvas reads components of its argument, so GameObjectTarget must be set before
            // Start.
            GetCanvas (GameObjectTarget);
            UpdatePosition();
            
            // A sequence tooltip shows on focus in; on focus out it hides and passes focus to the
            // next tooltip. A standalone tooltip removes its Image component instead.
            if (IsPartOfSequence)
            {
                view.OnFocusIn.AddListener(() => { SetVisible(true); });
                view.OnFocusOut.AddListener(() => {
                    SetVisible(false); 
                    if (NextElement != null)
                    {
                        NextElement.view.FocusIn();
                    }
                });
            }
            else
                Destroy(GetComponent<Image>());
            
        }

        private void Update()
        {
            UpdatePosition();
        }

        private void UpdatePosition()
        {
            if (GameObjectTarget != null)
            {
                _targetRect = GameObjectTarget.GetComponent<RectTransform> ();
            }

            switch(Position)
            {
                case TooltipPosition.DOWN:
                    Arrow.rotation = Quaternion.AngleAxis(180, Vector3.back);
                    Arrow.anchorMin = new Vector2(0.5f, 1);
                    Arrow.anchorMax = new Vector2(0.5f, 1);
                    // The arrow is anchored at the popup's top centre and raised by a quarter of
                    // its height, so it sticks out toward a target above.
                    Arrow.anchoredPosition = new Vector3(0, Arrow.sizeDelta.y / 4, 0);
                    break;
                case TooltipPosition.UP:
                    Arrow.rotation = Quaternion.AngleAxis(0, Vector3.back);
                    Arrow.anchorMin = new Vector2(0.5f, 0);
                    Arrow.anchorMax = new Vector2(0.5f, 0);
                    Arrow.anchoredPosition = new Vector3(0, -Arrow.sizeDelta.y / 4, 0);
                    break;
                case TooltipPosition.LEFT:
                    Arrow.rotation = Quaternion.AngleAxis(-90, Vector3.back);
                    Arrow.anchorMin = new Vector2(1, 0.5f);
                    Arrow.anchorMax = new Vector2(1, 0.5f);
                    Arrow.anchoredPosition = new Vector3(Arrow.sizeDelta.x/4, 0, 0);
                    break;
                case TooltipPosition.RIGHT:
                    Arrow.rotation = Quaternion.AngleAxis(90, Vector3.back);
                    Arrow.anchorMin = new Vector2(0, 0.5f);
                    Arrow.anchorMax = new Vector2(0, 0.5f);
                    Arrow.anchoredPosition = new Vector3(-Arrow.sizeDelta.x/4, 0, 0);
                    break;
            }

            // Nothing moves until a target rect is known.
            if (_targetRect != null)
            {
                // The popup's centre is offset from the target's centre by half the popup, half
                // the target and three quarters of the arrow. For example, with a popup 100 high,
                // a target 40 high at y 0 and an arrow 20 high, UP gives 0 + 50 + 20 + 15 = 85.
                if (CameraCanvas)
                {
                    var w = PopupRectTransform.sizeDelta.x * 0.5f;
                    var h = PopupRectTransform.sizeDelta.y * 0.5f;
                    var warrow = Arrow.sizeDelta.x*0.75f;
                    var harrow = Arrow.sizeDelta.y*0.75f;
                    _targetPos = _targetRect.localPosition;
                    switch (Position)
                    {
                        case TooltipPosition.UP:
                            PopupRectTransform.transform.localPosition = new Vector3(_targetPos.x, _targetRect.localPosition.y + h + _targetRect.sizeDelta.y * 0.5f + harrow, 0);
                            break;
                        case TooltipPosition.DOWN:
                            PopupRectTransform.transform.localPosition = new Vector3(_targetPos.x, _targetRect.localPosition.y - h - _targetRect.sizeDelta.y * 0.5f - harrow, 0);
                            break;
                        case TooltipPosition.LEFT:
                            PopupRectTransform.transform.localPosition = new Vector3(_targetRect.localPosition.x - w - _targetRect.sizeDelta.x * 0.5f - warrow, _targetPos.y, 0);
                            break;
                        case TooltipPosition.RIGHT:
                            PopupRectTransform.transform.localPosition = new Vector3(_targetRect.localPosition.x + w + _targetRect.sizeDelta.x * 0.5f + warrow, _targetPos.y, 0);
                            break;
                    }
                    // Both coordinates are scaled by the screen size relative to 1920 by 1080, and
                    // z becomes 0. For example, y 85 on a 720-high screen becomes 85 * 720 / 1080,
                    // about 56.7.
                    PopupRectTransform.transform.localPosition = new Vector3(PopupRectTransform.transform.localPosition.x * Screen.width / 1920,
                        PopupRectTransform.transform.localPosition.y * Screen.height / 1080);
                }
                else
                {
                    // Overlay canvases use world positions with the same offsets, unscaled, and
                    // keep the target's z.
                    switch (Position)
                    {
                        case TooltipPosition.UP:
                            PopupRectTransform.position = new Vector3(_targetRect.position.x, _targetRect.position.y + PopupRectTransform.sizeDelta.y/2 + (_targetRect.sizeDelta.y * 0.5f) + (Arrow.sizeDelta.y * 0.75f), _targetRect.position.z);
                            break;
                        case TooltipPosition.DOWN:
                            PopupRectTransform.position = new Vector3(_targetRect.position.x, _targetRect.position.y - PopupRectTransform.sizeDelta.y * 0.5f - _targetRect.sizeDelta.y * 0.5f - Arrow.sizeDelta.y * 0.75f, _targetRect.position.z);
                            break;
                        case TooltipPosition.LEFT:
                            PopupRectTransform.position = new Vector3(_targetRect.position.x - PopupRectTransform.sizeDelta.x/2 - _targetRect.sizeDelta.x /2 - Arrow.sizeDelta.x * 0.75f, _targetRect.position.y , _targetRect.position.z);
                            break;
                        case TooltipPosition.RIGHT:
                            PopupRectTransform.position = new Vector3(_targetRect.position.x + PopupRectTransform.sizeDelta.x / 2 + _targetRect.sizeDelta.x / 2 + Arrow.sizeDelta.x * 0.75f, _targetRect.position.y, _targetRect.position.z);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// True when the nearest canvas found by GetCanvas does not render in screen-space overlay
        /// mode; if no canvas is found, it keeps its current value, which starts false.
        /// </summary>
        public bool CameraCanvas { get; set; }

        /// <summary>
        /// Toggles the popup's direct children rather than the popup object itself, so that object
        /// stays active while hidden.
        /// </summary>
        public void SetVisible(bool visible)
        {
            foreach (Transform child in PopupRectTransform.gameObject.transform)
            {
                child.gameObject.SetActive(visible);
            }

            ClickArea.SetActive(visible);
        }

        /// <summary>
        /// Walks up the parent chain from g and stops at the first object that has a Canvas.
        /// </summary>
        private void GetCanvas(GameObject g)
        {
            Canvas canvas = null;

            if (g.GetComponent<Canvas>() != null)
            {
                canvas = g.GetComponent<Canvas>();
                this.CameraCanvas = canvas.renderMode != RenderMode.ScreenSpaceOverlay;
            }
            else if (g.transform.parent != null)
            {
                GetCanvas(g.transform.parent.gameObject);
            }
        }

        private Vector3[] GetCornersInWorld(RectTransform transform)
        {
            // GetWorldCorners fills the array in the order bottom-left, top-left, top-right,
            // bottom-right.
            Vector3[] corners = new Vector3[4];
            transform.GetWorldCorners(corners);
            return corners;
        }
    }    
    
    /// <summary>
    /// Keeps at most one loaded tooltip per id. Each is instantiated from an asset bundle under the
    /// current application's canvas.
    /// </summary>
    public class TooltipSequenceComponent : MonoBehaviour
    {
        /// <summary>
        /// Created in Start or by whichever display call comes first, so display calls made before
        /// Start still work.
        /// </summary>
        private Dictionary<Tooltips, TooltipComponent> _visibleTooltips;
        public TooltipSequences sequenceId;
        
        private void Start ()
        {
            if (_visibleTooltips == null)
            {
                _visibleTooltips = new Dictionary<Tooltips, TooltipComponent>();
            }
        }

        private void Update()
        {
            
        }

        public void DisplayTooltip(Tooltips tooltipId, GameObject target, TooltipPosition position)
        {
            if (_visibleTooltips == null)
            {
                _visibleTooltips = new Dictionary<Tooltips, TooltipComponent>();
            }

            // Ids that are already shown are ignored.
            if (!_visibleTooltips.ContainsKey(tooltipId))
            {
                StartCoroutine(DisplayToolTipCoroutine(tooltipId, target, position));
            }
        }

        private IEnumerator DisplayToolTipCoroutine(Tooltips tooltipId, GameObject target, TooltipPosition position)
        {
            TooltipComponent tooltip = null;
            yield return
                StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<TooltipComponent>("ContextualViews/PopupWindows/Tooltip",
                    RootController.Instance.CurrentApplication.Canvas,
                    result => { tooltip = result; }));

            if (tooltip == null)
                yield break;

            // The text is set to the key "Tooltips." followed by the id; no translation happens
            // here.
            tooltip.TooltipText.text = "Tooltips." + tooltipId;
            tooltip.GameObjectTarget = target;
            tooltip.Position = position;
            _visibleTooltips.Add(tooltipId, tooltip);
        }

        /// <summary>
        /// Builds a chain in list order. The first new tooltip is focused on start and shown when
        /// no previousTool is given; every other new tooltip stays hidden and becomes NextElement
        /// of the one before it. Ids already present are skipped without breaking the chain.
        /// </summary>
        public IEnumerator DisplaySequence(List<SequenceElement> elements, TooltipComponent previousTool)
        {
            if (_visibleTooltips == null)
            {
                _visibleTooltips = new Dictionary<Tooltips, TooltipComponent>();
            }

            var previous = previousTool;
            foreach (var element in elements)
            {
                if (!_visibleTooltips.ContainsKey(element.Tooltip))
                {
                    TooltipComponent tooltip = null;
                    yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<TooltipComponent>(
                        "ContextualViews/PopupWindows/Tooltip", RootController.Instance.CurrentApplication.Canvas,
                        result => { tooltip = result; }));

                    // If a load fails, the rest of the sequence is abandoned and the
                    // end-of-sequence listener is never added.
                    if (tooltip == null)
                        yield break;

                    tooltip.name += element.Tooltip;
                    tooltip.TooltipText.text = "Tooltips." + element.Tooltip;
                    tooltip.GameObjectTarget = element.Target;
                    tooltip.Position = element.Position;
                    tooltip.IsPartOfSequence = true;

                    // Hidden at once, so only the head of the chain is visible.
                    tooltip.SetVisible(false);

                    if (previous == null)
                    {
                        tooltip.view.FocusOnStart = true;
                        tooltip.SetVisible(true);
                    }
                    else
                    {
                        previous.NextElement = tooltip;
                    }

                    previous = tooltip;
                    _visibleTooltips.Add(element.Tooltip, tooltip);
                }
            }

            // When the last tooltip loses focus, the sequence unregisters itself. This requires
            // that the loop added a tooltip or that previousTool was given.
            previous.view.OnFocusOut.AddListener(() => { TooltipController.Instance.UnRegisterTooltipSequence(sequenceId); });
        }

        /// <summary>
        /// Destroys and forgets one tooltip; unknown ids are ignored.
        /// </summary>
        public void ClearTooltip(Tooltips tooltipId)
        {
            if (_visibleTooltips.ContainsKey(tooltipId))
            {
                Destroy(_visibleTooltips[tooltipId].gameObject);
                _visibleTooltips.Remove(tooltipId);
            }
        }

        /// <summary>
        /// Destroys every tooltip this component holds and empties the dictionary.
        /// </summary>
        public void ClearSequence()
        {
            foreach (var tooltip in _visibleTooltips)
            {
                Destroy(tooltip.Value.gameObject);
            }
            _visibleTooltips.Clear();
        }

        public TooltipComponent GetLastTooltip()
        {
            // Takes the value of the last pair in the dictionary's enumeration, or null when the
            // dictionary is empty.
            return _visibleTooltips.LastOrDefault().Value;
        }
    }
}
