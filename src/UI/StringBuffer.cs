/*
 * Shortens Target's text to SizeInChars characters by cutting at the beginning, middle or end and
 * putting Separator in place of the removed part. In Dynamic mode it instead shows a window that
 * scrolls back and forth while this object or an ancestor is selected. Refresh runs at Start, then
 * every frame when RuntimeRefresh is set or the mode is Dynamic. The last text it wrote is kept in
 * _bufferedValue, which tells its own output apart from text set by other code.
 */
using System;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class StringBuffer : MonoBehaviour
    {
        public int SizeInChars = 20;
        public string Separator = "..."; // we could use the unique standard unicode caracter ’…’
        public CutPlace bufferPosition = CutPlace.Middle;
        public Text Target;


        public string _initialValue = "";
        private string _bufferedValue;

        public bool RuntimeRefresh;

        private float _time = 0;
        private int dir = 1;
        private int _currpos = 0;

        private System.Text.StringBuilder _b;

        // Use this for initialization
        void Start()
        {
            Refresh();            
        }

        // Update is called once per frame
        void Update()
        {
            if (RuntimeRefresh || bufferPosition == CutPlace.Dynamic)
            {
                Refresh();
            }
        }        

        public void Refresh()
        {
            // Text changed by other code becomes the new full text; a match with _bufferedValue
            // means Target still shows this component's own output.
            if (Target != null && !Target.text.Equals(_bufferedValue))
            {
                _initialValue = Target.text;
            }

            _bufferedValue = _initialValue;

            if( _initialValue.Length > SizeInChars &&
                Separator.Length < _initialValue.Length)
            {
                if (_b == null)
                    _b = new System.Text.StringBuilder();

                // Length is cleared before Capacity is shrunk because StringBuilder rejects a
                // Capacity below its current Length.
                _b.Length = 0;
                _b.Capacity = 0;

                int begin, size;
                switch (bufferPosition)
                {
                    // Keeps the last SizeInChars minus Separator.Length characters, so the 26
                    // letters a to z with a size of 20 and "..." give "...jklmnopqrstuvwxyz".
                    case CutPlace.Begin:
                        size = SizeInChars - Separator.Length;
                        begin = _initialValue.Length - size;
                        _b.Append(Separator);
                        _b.Append(_initialValue.Substring(begin, size));
                        break;
                    // The kept characters are split with the odd one going to the tail, so the
                    // same input keeps 8 at the front and 9 at the back: "abcdefgh...rstuvwxyz".
                    case CutPlace.Middle:
                        begin = 0;
                        size = (SizeInChars - Separator.Length) / 2;
                        _b.Append(_initialValue.Substring(begin, size));
                        _b.Append(Separator);
                        int rest = (SizeInChars - Separator.Length) % 2 == 0 ? 0 : 1;
                        size = (SizeInChars - Separator.Length) / 2 + rest;
                        begin = _initialValue.Length - size;
                        _b.Append(_initialValue.Substring(begin, size));
                        break;
                    case CutPlace.End:
                        begin = 0;
                        size = SizeInChars - Separator.Length;
                        _b.Append(_initialValue.Substring(begin, size));
                        _b.Append(Separator);
                        break;
                    // No separator here. Every half second, a selected component moves its
                    // SizeInChars window one step, bouncing between 0 and Length minus SizeInChars
                    // (0 to 6 for a to z); an unselected one returns to 0.
                    case CutPlace.Dynamic:
                        _time += Time.deltaTime;

                        if (_time > .5f)
                        {
                            _time = 0;
                            _lastVal = IsSelected(null);    
                            if (_lastVal)
                            {
                                // Auto-scroll when selected
                                _currpos += dir;
                                if (_currpos >= _initialValue.Length- SizeInChars)
                                {
                                    dir = -1;                                    
                                }
                                else if (_currpos <= 0)
                                {
                                    dir = 1;
                                }
                            }
                            else {
                                _currpos = 0;
                                dir = 1;
                            }
                        }                            
                        // Clamped every frame so that a shortened text cannot push the window past
                        // its end.
                        _currpos = Math.Min(_currpos, _initialValue.Length - SizeInChars);
                        _b.Append(_initialValue.Substring(_currpos, SizeInChars));                        
                        break;
                }
                _bufferedValue = _b.ToString(); 
            }

            Target.text = _bufferedValue;
        }

        GameObject _lastSelected;
        bool _lastVal = false;

        /// <summary>
        /// Walks up from this object until it finds itself or an ancestor as the EventSystem's
        /// current selection. The answer is cached against that selection, so a repeat call with
        /// the same selected object returns _lastVal without walking.
        /// </summary>
        bool IsSelected(GameObject parent)
        {

            if (_lastSelected == EventSystem.current.currentSelectedGameObject)
            {
                return _lastVal;
            }

            if (parent == null)
                parent = gameObject.transform.gameObject;

            if (parent == EventSystem.current.currentSelectedGameObject)
            {
                _lastSelected = EventSystem.current.currentSelectedGameObject;
                return true;
            }
            else if(parent.transform.parent != null)
            {
                return IsSelected(parent.transform.parent.gameObject);
            }else
            {
                _lastSelected = EventSystem.current.currentSelectedGameObject;
                return false;
            }
        }
        

    }

}
