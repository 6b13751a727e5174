using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{    
    public class DefaultSeenStateComponent : SeenStateComponent
    {
        public Image SeenImage;
        public Text SeenText;

        /// <summary>
        /// Only fully seen items show a badge. Any other state hides the whole object.
        /// </summary>
        public override void SetSeenState(Zappiti.Api.Common.SeenState state)
        {
            if (state == Zappiti.Api.Common.SeenState.All)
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
