/*
 * Shows one category of search results as a themed grid under a header. Start looks up the Search
 * menu settings in the theme and sizes the grid from them. It then instantiates one SearchResult
 * prefab per entry in Items, one per frame. FixedUpdate checks whether any corner of the category
 * lies within the screen's vertical range and shows or hides the header's children to match.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Models;
using Assets.Scripts.UI;
using Renvetec.Api.Common;
using UnityEngine;
using UnityEngine.UI;
using MenuSettings = Assets.Scripts.Models.MenuSettings;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.Components.Search
{
    /// <summary>
    /// Display a Category of Search Results
    /// </summary>
    public class SearchResultCategoryComponent : MonoBehaviour
    {
        public Text HeaderText;
        public GameObject ResultItemContainer;
        public SearchItem[] Items;
        public GameObject Header;
        /// <summary>
        /// Records the last state applied to the header children; it starts false, so an initial
        /// SetActive(false) leaves them as they are.
        /// </summary>
        private bool _isActive = false;
        private MenuSettings _menuSettings;


        IEnumerator Start()
        {
            if (ZappitiBusiness.Instance.ThemeSettings != null)
                _menuSettings = ZappitiBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == MenuCode.Search );

            // Without Search settings the coroutine ends before building the grid, so none of the
            // Items are shown.
            if (_menuSettings == null)
            {
                Debug.LogError( "Unable to load any Theme settings" );
                yield break;
            }


            ApplyThemeSettings();
            
            foreach (var searchItem in Items)
            {
                // The themed prefab is parented to ResultItemContainer, whose GridLayoutGroup
                // positions it; the name carries the item id.
                GameObject resultItemContainer = GUIHelper.Instanciate( GUIHelper.GetThemedPrefab( "Search/SearchResult" ), ResultItemContainer );
                resultItemContainer.name = "SearchResult_" + searchItem.Id;
                var component = resultItemContainer.GetComponent<SearchResultButtonComponent>();
                component.Button = new Renvetec.Api.Common.Button()
                {
                    Id = searchItem.Id, 
                    Icon = searchItem.BackgroundHash,
                    Type = searchItem.ButtonType,
                    Text = searchItem.Title
                };
                component.MenuSettings = _menuSettings;
                // The StringBuffer is refreshed once Button and MenuSettings are assigned, before
                // the remaining display settings are applied.
                component.GetComponentInChildren<StringBuffer>().Refresh();
                
                component.AspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;
                component.TitleVisible = true;
                component.MenuSettings = _menuSettings;
                component.FadeIn();
                component.Width = _menuSettings.TextureWidth;
                component.Height = _menuSettings.TextureHeight;
                // Yielding after each item spreads the instantiation over frames instead of
                // creating every result in one frame.
                yield return null;
            }
        }

        /// <summary>
        /// A corner counts as on screen when its world y is from 0 to Screen.height inclusive;
        /// corners at y -40 and 30 make the category active because 30 is in range.
        /// </summary>
        public void FixedUpdate()
        {
            var corners = new Vector3[4];
            ((RectTransform)transform).GetWorldCorners(corners);
            for (int i = 0; i < corners.Length; ++i)
            {
                if (corners[i].y > Screen.height)
                    continue;
                if (corners[i].y < 0)
                    continue;
                SetActive(true);
                return;
            }
            // Reached only when all four corners are below 0 or above the screen height, which
            // includes a category taller than the screen whose corners lie on both sides of it.
            SetActive(false);
        }

        private void SetActive(bool val)
        {
            if (_isActive != val)
            {
                _isActive = val;
                // Only the header's children are toggled, so Header itself stays active.
                for (int i = 0; i < Header.transform.childCount; ++i)
                    Header.transform.GetChild(i).gameObject.SetActive(val);
            }
        }

        public void ApplyThemeSettings()
        {
            MenuSettings menuSettings = _menuSettings;
            if(menuSettings != null)
            {
                int colCount = menuSettings.PageMenuSettings.ColCount;
                var gridLayoutGroup = ResultItemContainer.GetComponent<GridLayoutGroup>();
            
                var width = _menuSettings.TextureWidth;
                var height = _menuSettings.TextureHeight;
                // Cells take the menu texture size, and spacing is the sum of the opposite
                // margins: Left 8 and Right 12 give a horizontal spacing of 20.
                gridLayoutGroup.cellSize = new Vector2((float)width, (float)height);
                gridLayoutGroup.spacing = new Vector2(
                    menuSettings.PageMenuSettings.Margin.Left + menuSettings.PageMenuSettings.Margin.Right,
                    menuSettings.PageMenuSettings.Margin.Top + menuSettings.PageMenuSettings.Margin.Bottom);
                // constraintCount only applies when the grid's constraint is a fixed column or row
                // count.
                gridLayoutGroup.constraintCount = colCount;
            }
        }

    }
}
