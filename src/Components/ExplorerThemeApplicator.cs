/*
 * Sets the Image on its GameObject to the theme sprite chosen by ExplorerThemeProperty, at start
 * and again on each theme refresh until the object is destroyed.
 */
using Assets.Scripts.Components.RenvetecExplorer;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    class ExplorerThemeApplicator : MonoBehaviour
    {
        public ExplorerThemeProperty ExplorerThemeProperty;
    
        private void Start()
        {
            ZappitiExplorerComponent.Instance.OnRefreshTheme += ApplyTheme;
            ApplyTheme(ZappitiExplorerComponent.Instance.ExplorerTheme);
        }

        private void ApplyTheme(ExplorerTheme theme)
        {
            // Reads by reflection the public field named by ExplorerThemeProperty.Name. That field
            // must exist and hold a Sprite.
            GetComponent<Image>().sprite = (Sprite) typeof(ExplorerTheme).GetField(ExplorerThemeProperty.Name).GetValue(theme);
        }
        
        private void OnDestroy()
        {
            ZappitiExplorerComponent.Instance.OnRefreshTheme -= ApplyTheme;
        }
    }
}
