/*
 * MonoBehaviour that only exposes a Text field assigned in the inspector, because its Start and
 * Update methods are empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.RenvetecExplorer
{
    class ZappitiExplorerEmptyDisclaimerComponent : MonoBehaviour
    {
        #region Assigned
        public Text disclamer;
        #endregion

        #region MonoBehaviours
        private void Start()
        {

        }

        private void Update()
        {

        }
        #endregion
    }
}
