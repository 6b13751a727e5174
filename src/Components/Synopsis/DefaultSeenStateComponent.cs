/*
 * Shows its own game object with a localized caption only when the state is Seen, and deactivates
 * itself for every other state; SeenImage is not touched here.
 */
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{    
    public class DefaultSeenStateComponent : SeenStateComponent
    {
        public Image SeenImage;
        public Text SeenText;

        public override void SetSeenState(Renvetec.Api.Common.SeenState state)
        {
            if (state == Renvetec.Api.Common.SeenState.Seen)
            {
                gameObject.SetActive(true);
                SeenText.text = LocalizationComponent.TranslateText("Synopsis.Seen");
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
