/*
 * Keeps the UI element selected through the EventSystem visible inside a scrollable viewport, by
 * moving either a Scrollbar or the content RectTransform. Each frame Update calls Refresh while
 * keyboard or gamepad navigation is recent. Refresh compares the selection's world corners with
 * the viewport's and stores a signed distance in _distToGo, as a fraction of the scrollable
 * extent. Move applies such a fraction at once; with ManualAnimation set, Update instead uses up
 * _distToGo a step per frame, optionally slowing near the end. GetCanvas runs from Start and
 * decides whether corners are scaled before they are compared.
 */
using Assets.Scripts.Components.CanvasScalers;
using Assets.Scripts.Controllers;
using Assets.Scripts.UI;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// This script follows the current GameObject selected in the scrollRect's content and modifies content position, pagination, and behaviour accordingly.
    /// </summary>
    public class ScrollFollowSelection : MonoBehaviour
    {
        //Main Settings
        public bool UseScrollBar;           //Indicates which elements will be moved, the scrollBar or the content.
        public Scrollbar ScrollBar;         //Control Variable for scrollBar
        public RectTransform ScrollContent; //Modified Object when not using scrollBar
        public RectTransform scrollRect;    //Rect in where we can visualize the scrollable content
        public int paddingTop;              //margin at top of selectableComponent
        public int paddingBottom;           //margin at bottom of selectableComponent

        public bool global;                 //Allow to observe GameObject out of ScrollContent

        public bool Horizontal;             //Page is horizontally scrolled only if true
        /// <summary>
        /// Speed in rect units per second; Refresh divides it by the scrollable extent, so 1000
        /// over 500 units of overflow gives 2 fractions per second.
        /// </summary>
        public int _scrollSpeed = 1000;     //Use only at first number after comma
        public bool ManualAnimation;        //Delegates animation control to an external script

        /// <summary>
        /// Set while a horizontal manual animation is pending; while true, Refresh stops
        /// incrementing FrameInactive, so following continues until Update clears it on arrival.
        /// </summary>
        public bool _moving;                //Use only when ManualAnimation is true
        /// <summary>
        /// Counts Refresh calls since the last axis input; Refresh runs only while it is below 100,
        /// and 100 (forced while the mouse is enabled) stops following.
        /// </summary>
        public int FrameInactive;           //Ignore mouse movements
        /// <summary>
        /// Remaining scroll as a signed fraction of the scrollable extent; a positive value raises
        /// the scrollbar value, or moves content down (vertical) or left (horizontal).
        /// </summary>
        private float _distToGo;            //Use only when ManualAnimation is true
        private float _scrollSpeedInUnit;   //Use only when ManualAnimation is true
        private float _scrollSpeedSlow;     //Use only when ManualAnimation is true for smooth animation
        public bool SmoothAnimation;        //Use only when ManualAnimation is true 
        public bool IsPageMode;
        public bool CameraCanvas { get; set; }

        private void Start()
        {
            GetCanvas(gameObject);
        }

        private void Update()
        {
            // Runs every frame so the ScrollRect is switched on or off as soon as the content
            // height crosses the viewport height.
            DisableScrollRect(GetComponent<ScrollRect>());

            //Manual animation control*************************************************************
            if (ManualAnimation)
            {
                if (!Mathf.Approximately(_distToGo, 0))
                {
                    // This ratio is 1 when a move starts and falls toward 0 as it completes;
                    // Refresh sets _initDistToGo together with _distToGo.
                    float propDistAutoSpeed = Mathf.Abs(_distToGo / _initDistToGo);
                    float scrollSpeedImplementation = _scrollSpeedInUnit;

                    if (SmoothAnimation)
                    {
                        // Blends from full speed down to the slow speed as the remaining share
                        // shrinks: with full speed 2, slow speed 0.1 and half the distance left,
                        // the step speed is 0.1 + (2 - 0.1) * 0.5 = 1.05 per second.
                        scrollSpeedImplementation = Mathf.Lerp(_scrollSpeedSlow, _scrollSpeedInUnit, propDistAutoSpeed);
                    }
                    float distToMoveTh = scrollSpeedImplementation * Time.deltaTime;

                    if (_distToGo > 0)
                    {
                        // Clamps the last step so the move ends exactly on the target instead of
                        // overshooting it, and marks the animation finished.
                        if (_distToGo - distToMoveTh < 0)
                        {
                            _moving = false;
                            distToMoveTh = _distToGo;
                            _distToGo = 0;
                        }
                        else
                        {
                            _distToGo -= distToMoveTh;
                        }
                        Move(distToMoveTh);
                    }
                    else
                        if (_distToGo < 0)
                    {
                        // Mirror of the positive case: distToMoveTh stays positive and the sign is
                        // restored when Move is called.
                        if (_distToGo + distToMoveTh > 0)
                        {
                            _moving = false;
                            distToMoveTh = -_distToGo;
                            _distToGo = 0;
                        }
                        else
                        {
                            _distToGo += distToMoveTh;
                        }
                        Move(-distToMoveTh);
                    }
                }
            }
            //*************************************************************************************

            //Ignore stabilization of mouse***********************************************************
            if (RootController.Instance.IsMouseEnabled)
            {
                // Mouse use parks the counter at the limit so hovering does not drag the view; any
                // axis input below still resets it within the same frame.
                FrameInactive = 100;
            }
            if (!Mathf.Approximately(Input.GetAxis("Horizontal"), 0) || !Mathf.Approximately(Input.GetAxis("Vertical"), 0))
            {
                FrameInactive = 0;
            }

            // Refresh increments FrameInactive while nothing is moving, so following lasts about
            // 100 frames after the last axis input.
            if (FrameInactive < 100)
                Refresh();

            //*************************************************************************************
            if (UseScrollBar)
            {
                // Hides the scrollbar when its handle size is 0 or 1, and shows it otherwise.
                ScrollBar.gameObject.SetActive(!Mathf.Approximately(ScrollBar.size, 0) && !Mathf.Approximately(ScrollBar.size, 1));
            }


        }

        /// <summary>
        /// Affects vertical lists only: when the viewport is taller than the content nothing can
        /// scroll, so the ScrollRect is disabled, and it is re-enabled once the content grows past
        /// the viewport.
        /// </summary>
        public void DisableScrollRect(ScrollRect scrollRectComponent)
        {
            if (scrollRectComponent == null)
                return;

            if (Horizontal)
                return;

            if (scrollRect.rect.height > ScrollContent.rect.height)
            {
                scrollRectComponent.enabled = false;
            }
            else
            {
                scrollRectComponent.enabled = true;
            }
        }

        /// <summary>
        /// Refreshes scroll variables if moving
        /// </summary>
        public void Refresh(bool autoMove = false, GameObject target = null)
        {
            if (!_moving)
                FrameInactive += 1;

            _selected = target ?? EventSystem.current.currentSelectedGameObject;

            SelectablePartComponent part = GetComponent<SelectablePartComponent>();

            GameObject selfSelectedComponentGameObject = null;

            if (part != null)
            {
                selfSelectedComponentGameObject = part.gameObject;
            }

            // A null selection, or the view's own SelectablePartComponent, returns here.
            if (_selected == null || _selected == selfSelectedComponentGameObject)
                return;

            // Looks for the selection among the content's Selectable children; with global set, a
            // selection outside the content is still followed, with current left null.
            Selectable current = ScrollContent.GetComponentsInChildren<Selectable>().FirstOrDefault(t => t.gameObject == _selected);

            //To check instead of TV channels for example...
            if (!global && current == null)
                return;

            if (!Horizontal)
            {
                // At the first or last navigable item the scrollbar is snapped to an end and no
                // distance is computed.
                if (MoveToBorder(current))
                    return;

                // Unity's corner order is bottom-left, top-left, top-right, bottom-right, so index
                // 1 gives the top edge and index 0 the bottom edge here.
                Vector3[] scrollRectCorners = GetCornersInWorld(scrollRect);
                Vector3[] selectedCorners = GetCornersInWorld(_selected.GetComponent<RectTransform>());


                // Selection top is above the viewport top by more than 0.1: with the top 30 units
                // out, paddingTop 10, content 1500 and viewport 500, the distance is (30 + 10) /
                // 1000 = 0.04. In page mode the bottom edges are measured instead.
                if (selectedCorners[1].y > scrollRectCorners[1].y + 0.1f)
                {
                    if (!IsPageMode)
                        _distToGo = ((selectedCorners[1].y - scrollRectCorners[1].y) + paddingTop) / (ScrollContent.rect.height - scrollRect.rect.height);
                    else
                        _distToGo = ((selectedCorners[0].y - scrollRectCorners[0].y) + paddingTop) / (ScrollContent.rect.height - scrollRect.rect.height);

                    // Under ManualAnimation the distance stays in _distToGo for Update to use up
                    // over several frames.
                    if (!ManualAnimation)
                    {
                        Move(_distToGo);
                    }
                    // Kept as the reference for the slowdown ratio in Update.
                    _initDistToGo = _distToGo;
                }
                // Selection bottom is below the viewport bottom: the distance is negative and
                // paddingBottom widens it, so the content moves up until the bottom edge sits the
                // padding above the viewport bottom.
                if (selectedCorners[0].y < scrollRectCorners[0].y - 0.1f)
                {
                    if (!IsPageMode)
                        _distToGo = ((selectedCorners[0].y - scrollRectCorners[0].y) - paddingBottom) / (ScrollContent.rect.height - scrollRect.rect.height);
                    else
                        _distToGo = ((selectedCorners[1].y - scrollRectCorners[1].y) - paddingBottom) / (ScrollContent.rect.height - scrollRect.rect.height);

                    // With autoMove the move is applied at once and _distToGo is cleared, leaving
                    // Update nothing to animate; _initDistToGo then becomes 0.
                    if (!ManualAnimation || autoMove)
                    {
                        Move(_distToGo);
                        _distToGo = 0;
                    }

                    _initDistToGo = _distToGo;
                }
                // Recomputed on every Refresh so speed follows the current overflow; the slow
                // speed is 5% of full speed here and 10% in the horizontal branch.
                _scrollSpeedInUnit = _scrollSpeed / (ScrollContent.rect.height - scrollRect.rect.height);
                _scrollSpeedSlow = _scrollSpeedInUnit * 0.05f;
            }
            else
            {
                Vector3[] scrollRectCorners = GetCornersInWorld(scrollRect);
                Vector3[] selectedCorners = GetCornersInWorld(_selected.GetComponent<RectTransform>());


                // Horizontal counterpart: index 2 is the top-right corner and index 1 the
                // top-left, so a selection past the right edge gives a positive distance;
                // paddingTop and paddingBottom act as the right and left margins.
                if (selectedCorners[2].x > scrollRectCorners[2].x + 0.1f)
                {
                    if (!IsPageMode)
                        _distToGo = ((selectedCorners[2].x - scrollRectCorners[2].x) + paddingTop) / (ScrollContent.rect.width - scrollRect.rect.width);
                    else
                        _distToGo = ((selectedCorners[1].x - scrollRectCorners[1].x) + paddingTop) / (ScrollContent.rect.width - scrollRect.rect.width);

                    if (!ManualAnimation)
                    {
                        Move(_distToGo);
                    }
                    else
                    {
                        // Marks the animation as running so Refresh keeps being called while
                        // Update moves the content.
                        _moving = true;
                    }

                    _initDistToGo = _distToGo;
                }
                if (selectedCorners[1].x < scrollRectCorners[1].x - 0.1f)
                {
                    if (!IsPageMode)
                        _distToGo = ((selectedCorners[1].x - scrollRectCorners[1].x) - paddingBottom) / (ScrollContent.rect.width - scrollRect.rect.width);
                    else
                        _distToGo = ((selectedCorners[2].x - scrollRectCorners[2].x) - paddingBottom) / (ScrollContent.rect.width - scrollRect.rect.width);

                    // Same immediate-jump rule as the vertical branch, also clearing _moving
                    // because nothing is left to animate.
                    if (!ManualAnimation || autoMove)
                    {
                        Move(_distToGo);
                        _distToGo = 0;
                        _moving = false;
                    }
                    else
                    {
                        _moving = true;
                    }
                    _initDistToGo = _distToGo;
                }

                _scrollSpeedInUnit = _scrollSpeed / (ScrollContent.rect.width - scrollRect.rect.width);
                _scrollSpeedSlow = _scrollSpeedInUnit * 0.1f;
            }
        }
        /// <summary>
        /// Returns true when it set the scrollbar itself; selectOnUp is checked first, so an item
        /// with neither neighbour snaps to the top (value 1).
        /// </summary>
        private bool MoveToBorder(Selectable current)
        {
            if (current == null || ScrollBar == null)
                return false;

            if (current.navigation.selectOnUp == null)
            {
                ScrollBar.value = 1;
                return true;
            }

            if (current.navigation.selectOnDown == null)
            {
                ScrollBar.value = 0;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the fraction to the scrollbar value, or multiplies it by content size minus
        /// viewport size and subtracts the result from the content position on the scrolled axis:
        /// 0.04 with 1000 units of overflow moves the content 40 units.
        /// </summary>
        private void Move(float value)
        {
            if (UseScrollBar)
            {
                ScrollBar.value += value;
            }
            else
            {
                if (Horizontal)
                {
                    ScrollContent.position = new Vector2(ScrollContent.position.x - value * (ScrollContent.rect.width - scrollRect.rect.width), ScrollContent.position.y);
                }
                else
                {
                    ScrollContent.position = new Vector2(ScrollContent.position.x, ScrollContent.position.y - value * (ScrollContent.rect.height - scrollRect.rect.height));
                }
            }
        }

        private GameObject _selected;
        private float _initDistToGo;
        private Vector3[] GetCornersInWorld(RectTransform tr)
        {
            // New arrays on every call; under a non-overlay canvas every coordinate is multiplied
            // by 100 before it is returned.
            Vector3[] corners = new Vector3[4];
            Vector3[] tmpCorners = new Vector3[4];
            tr.GetWorldCorners(corners);
            if (CameraCanvas)
            {
                int i = 0;
                foreach (Vector3 v in corners)
                {
                    tmpCorners[i] = new Vector3(v.x * 100, v.y * 100, v.z * 100);
                    i++;
                }
                return tmpCorners;
            }
            return corners;
        }

        /// <summary>
        /// Walks up from this object to the nearest Canvas; CameraCanvas becomes true for Screen
        /// Space - Camera or World Space and stays false if no Canvas is found.
        /// </summary>
        private void GetCanvas(GameObject g)
        {
            if (g.GetComponent<Canvas>() != null)
            {
                Canvas c = g.GetComponent<Canvas>();
                CameraCanvas = c.renderMode != RenderMode.ScreenSpaceOverlay;
            }
            else if (g.transform.parent != null)
            {
                GetCanvas(g.transform.parent.gameObject);
            }
        }
    }

    public static class SelectableExtension
    {
        /// <summary>
        /// Returns the selectable's world corners in the same corner order, without the scaling
        /// that GetCornersInWorld applies.
        /// </summary>
        public static Vector3[] Corners(this Selectable selectable)
        {
            Vector3[] res = new Vector3[4];
            (selectable.transform as RectTransform).GetWorldCorners(res);
            return res;
        }
    }
}
