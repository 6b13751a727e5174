/*
 * Shows a page counter such as "3/10" in a Text field; on every theme except "Silver", the slash
 * and total are greyed through rich text.
 */
using Assets.Scripts.Business;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.PageDisplayer
{
    public class PageDisplayerComponent : MonoBehaviour
    {
        public Text PageDisplayer;

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void SetTexts(int curr, int total)
        {
            if (ZappitiBusiness.Instance.ThemeSettings.AssetsPackageName == "Silver")
            {
                PageDisplayer.text = string.Format("{0}/{1}", curr, total);
            }
            else
            {
                // Example: curr 3 and total 10 give "3<color=grey>/10</color>", so "/10" renders
                // grey.
                PageDisplayer.text = string.Format("{0}<color=grey>/{1}</color>", curr, total);
            }
            
        }

        /// <summary>
        /// Toggles only the GameObject of the Text, not this component's own.
        /// </summary>
        public void SetActive(bool active)
        {
            PageDisplayer.gameObject.SetActive(active);
        }
    }
}
