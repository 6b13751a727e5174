/*
 * Switches a three-way seen-state indicator by toggling serialized objects, so that after each
 * call exactly one of the unseen, ongoing or seen objects is active.
 */
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{    
    public class BlurSeenStateComponent : SeenStateComponent
    {
        [SerializeField]
        private GameObject _unseen;
        [SerializeField]
        private GameObject _onGoing;
        [SerializeField]
        private GameObject _seen;

        public override void SetSeenState(Renvetec.Api.Common.SeenState state)
        {
            // Hiding all three before the switch stops the indicator from an earlier call from
            // staying on beside the new one.
            _unseen.SetActive(false);
            _onGoing.SetActive(false);
            _seen.SetActive(false);

            switch (state)
            {
                case Renvetec.Api.Common.SeenState.Ongoing:
                    _onGoing.SetActive(true);
                    break;
                case Renvetec.Api.Common.SeenState.Seen:
                    _seen.SetActive(true);
                    break;
                case Renvetec.Api.Common.SeenState.Unseen:
                // After shares the unseen look, and so does any value not listed.
                case Renvetec.Api.Common.SeenState.After:
                default:
                    _unseen.SetActive(true);
                    break;
            }
        }
    }
}
