using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// Sends the sort popup's selected value to this text. RenvetecController and its SortComponent
    /// must exist before this Start runs.
    /// </summary>
    public class TopBarSortButtonComponent : MonoBehaviour
    {
        public Text ValueText;
        
        void Start()
        {
            ZappitiController.Instance.SortComponent.Popup.SelectedValueTarget = ValueText;
        }
    }
}
