/*
 * Singleton that manages tutorial tooltip sequences. While a sequence runs, its id maps to one
 * TooltipSequenceComponent, and display and clear calls are forwarded to that component only while
 * the tutorial is not done. Completion is written to the configuration and saved at once. Instance
 * is set in Start, so callers must run after it. ForceTutorials makes every sequence count as not
 * done, which replays them.
 */
using UnityEngine;
using Assets.Scripts.Components.Tooltip;
using System.Collections.Generic;
using Assets.Scripts.Business;
using System.Linq;

namespace Assets.Scripts.Controllers.ToolTips
{
    public class TooltipController : MonoBehaviour
    {
        #region Properties
        private static TooltipController _instance;
        private Dictionary<TooltipSequences, TooltipSequenceComponent> _RunningTooltipSequences;
        public bool ForceTutorials = false;

        public static TooltipController Instance { get { return _instance; } }
        #endregion

        void Start()
        {
            _instance = this;
            _RunningTooltipSequences = new Dictionary<TooltipSequences, TooltipSequenceComponent>();
        }

        #region Methods
        /// <summary>
        /// Check if sequence has already been done
        /// </summary>
        /// <param name="sequenceId"></param>
        /// <returns></returns>
        public bool IsTutorialDone(TooltipSequences sequenceId)
        {
            if(ForceTutorials)
            {
                return false;
            }
            return ZappitiBusiness.Instance.Configuration.IsSequenceDone(sequenceId.ToString());
        }

        /// <summary>
        /// Register a sequence (tutorial)
        /// </summary>
        /// <param name="sequenceId"></param>
        /// <param name="target"></param>
        /// <param name="sequenceElements"></param>
        public void RegisterTooltipSequence(TooltipSequences sequenceId, GameObject target, List<SequenceElement> sequenceElements = null)
        {
            // The component is added to target even when the tutorial is already done; in that
            // case it is neither tracked nor started.
            TooltipSequenceComponent sequence = target.AddComponent<TooltipSequenceComponent>();

            if (!IsTutorialDone(sequenceId))
            {
                // On re-registration, the previous component's tooltips are cleared and the new
                // component is tracked in its place.
                if (_RunningTooltipSequences.ContainsKey(sequenceId))
                {
                    _RunningTooltipSequences[sequenceId].ClearSequence();
                    _RunningTooltipSequences.Remove(sequenceId);
                }

                TooltipComponent previousSequenceLastTooltip = null;

                // The new sequence receives the last tooltip of whichever entry the dictionary
                // enumerates last, so it can continue from where another running sequence stopped;
                // with none running, null is passed.
                if (_RunningTooltipSequences.Count > 0)
                {

                    if (_RunningTooltipSequences.LastOrDefault().Value != null)
                    {
                        previousSequenceLastTooltip = _RunningTooltipSequences.LastOrDefault().Value.GetLastTooltip();
                    }
                }


                //Add sequence to watched list
                if (!_RunningTooltipSequences.ContainsKey(sequenceId))
                {
                    _RunningTooltipSequences.Add(sequenceId, sequence);
                }

                sequence.sequenceId = sequenceId;

                //Display first part here if sequence already registered
                if (sequenceElements != null)
                {
                    // Without elements the sequence is only tracked, and its tooltips arrive later
                    // through DisplayTooltip.
                    StartCoroutine(sequence.DisplaySequence(sequenceElements, previousSequenceLastTooltip));
                }
            }
        }

        /// <summary>
        /// Register tutorial has Completed
        /// </summary> 
        public void UnRegisterTooltipSequence(TooltipSequences sequenceId)
        {
            // Only a sequence not yet done is cleared and marked done, so a second call writes
            // nothing; with ForceTutorials set, every call writes again.
            if (!IsTutorialDone(sequenceId))
            {
                //Clear any tooltip remaining
                if (_RunningTooltipSequences.ContainsKey(sequenceId))
                {
                    _RunningTooltipSequences[sequenceId].ClearSequence();
                    _RunningTooltipSequences.Remove(sequenceId);
                }
                //Change state in configuration
                SetTutorialState(sequenceId, true);
            }
        }

        /// <summary>
        /// Display tooltip in UI
        /// </summary>
        /// <param name="sequenceId"></param>
        /// <param name="tooltipId"></param>
        /// <param name="target"></param>
        /// <param name="position"></param>
        public void DisplayTooltip(TooltipSequences sequenceId, Tooltips tooltipId, GameObject target, TooltipPosition position)
        {
            if (!IsTutorialDone(sequenceId) && _RunningTooltipSequences.ContainsKey(sequenceId))
            {
                _RunningTooltipSequences[sequenceId].DisplayTooltip(tooltipId, target, position);
            }
        }
        public void ClearTooltip(TooltipSequences sequenceId, Tooltips tooltipId)
        {
            if (!IsTutorialDone(sequenceId) && _RunningTooltipSequences.ContainsKey(sequenceId))
            {
                _RunningTooltipSequences[sequenceId].ClearTooltip(tooltipId);
            }
        }
        /// <summary>
        /// Unlike ClearTooltip, this ignores the done state and keeps the entry tracked, so
        /// DisplayTooltip can still show tooltips afterwards.
        /// </summary>
        public void ClearTooltips(TooltipSequences sequenceId)
        {
            if (_RunningTooltipSequences.ContainsKey(sequenceId))
            {
                _RunningTooltipSequences[sequenceId].ClearSequence();
            }
        }

        /// <summary>
        /// Saves the whole configuration on every call, so each state change is stored immediately.
        /// </summary>
        public void SetTutorialState(TooltipSequences sequence, bool value)
        {
            ZappitiBusiness.Instance.Configuration.UpdateSequenceState(sequence.ToString(), value);
            Save();
        }

        public void Save()
        {
            ZappitiBusiness.Instance.SaveConfiguration();
        }

        #endregion
    }
}
