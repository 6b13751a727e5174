/*
 * Shows one search result in the rescrap view's list. Set writes the title and places the row,
 * then switches its Animator between the Normal and Highlighted flags depending on whether its
 * index is the list's selected index.
 */
using Assets.Scripts.Components.RescrapView;
using Renvetec.Api.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.ScrollList
{
    using Renvetec.Api.Common;

    public class ScrollListElementRescrapResult : AbstractScrollListElementComponent<SearchEntity, RescrapViewComponent>
    {
        [Header("Content")]
        public Text Title;

        private RescrapViewComponent _dataContext;

        public override void Set(SearchEntity model, int index, ScrollListComponent<SearchEntity, RescrapViewComponent> parent)
        {
            _dataContext = parent.DataContext;
            Model = model;
            Index = index;
            ScrollListParent = parent;
            // The year is appended in parentheses unless it is empty or already ends the title:
            // "Alien" with year "1979" becomes "Alien (1979)", while "Alien (1979)" stays as it
            // is.
            if(string.IsNullOrEmpty(Model.Year) || Model.Title.EndsWith(string.Format("({0})", Model.Year)))
                Title.text = string.Format("{0}", Model.Title);
            else
                Title.text = string.Format("{0} ({1})", Model.Title, Model.Year);
            SetPosition(index);

            if (index == ScrollListParent.IndexSelected)
            {
                Focused();
            }
            else
            {
                Unfocused();
            }
        }

        public override void Unfocused()
        {
            GetComponent<Animator>().SetBool("Normal", true);
            GetComponent<Animator>().SetBool("Highlighted", false);
        }

        public override void Focused()
        {
            GetComponent<Animator>().SetBool("Normal", false);
            GetComponent<Animator>().SetBool("Highlighted", true);
        }

        public void OnSelect()
        {
            // Marks this row as the list's selected item before passing it to SetCloserSelectable.
            ScrollListParent.SelectedItem = this;
            ScrollListParent.SetCloserSelectable(this, true);
        }
    }
}
