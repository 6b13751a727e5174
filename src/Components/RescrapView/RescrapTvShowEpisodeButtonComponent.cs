/*
 * A pooled row in the episode scroll list that shows one RescrapEpisodeEntity. Set binds the
 * model, index and parent list, positions the row, and shows a localized label with a checkmark
 * that mirrors Selected. Activating the row forwards the model to SelectOrRemoveEpisode on the
 * list's data context, which toggles the flag and calls ActivateCheckmark or DeactivateCheckmark
 * here. Pointer hover and event-system selection both show the border through Focused and
 * Unfocused.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.ScrollList;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.RescrapView
{
    internal class RescrapTvShowEpisodeButtonComponent : AbstractScrollListElementComponent<RescrapEpisodeEntity, RescrapTvShowComponent>, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField]
        private GameObject _borderSelect;
        [SerializeField]
        private GameObject _checkmark;
        [SerializeField]
        private Text _text;
        private ButtonStatusEnum _buttonStatus;

        /// <summary>
        /// Rows start unchecked and without a border until Set or a focus change alters them.
        /// </summary>
        private void Awake()
        {
            _buttonStatus = ButtonStatusEnum.Unselected;
            DeactivateCheckmark();
            _borderSelect.SetActive(false);
        }

        public void Prepare(string text)
        {
            _text.text = text;
        }

        /// <summary>
        /// Does nothing when the row has no GridElement; otherwise it points the grid element at
        /// the container's RectTransform and recalculates its layout.
        /// </summary>
        public void AttachTransformToGridElement(Transform content)
        {
            if (GetComponent<GridElement>() == null)
            {
                return;
            }
            GetComponent<GridElement>().Parent = content.GetComponent<RectTransform>();
            GetComponent<GridElement>().Recalculate();
        }

        // INPUTS

        public void OnSelectEpisodeButton()
        {
            // The parent component decides the new state; this row only shows it.
            ScrollListParent.DataContext.SelectOrRemoveEpisode(Model);
        }

        // VISUALS

        private void UpdateVisuals()
        {
            _borderSelect.SetActive(_buttonStatus == ButtonStatusEnum.Highlighted);
        }

        public void ActivateCheckmark()
        {
            _checkmark.SetActive(true);
        }

        public void DeactivateCheckmark()
        {
            _checkmark.SetActive(false);
        }

        // COMPONENT

        public override void Set(RescrapEpisodeEntity model, int index, ScrollListComponent<RescrapEpisodeEntity, RescrapTvShowComponent> parent)
        {
            Model = model;
            Index = index;
            ScrollListParent = parent;
            // Set can run again on a reused row, so both the label and the checkmark are rewritten
            // from the new model.
            SetPosition(Index);

            // The localized format receives the episode number, then the episode name, as
            // arguments.
            _text.text = string.Format(LocalizationComponent.TranslateText("RescrapTVShow.Episode"), Model.Number, Model.Name);
            if (Model.Selected)
            {
                ActivateCheckmark();
            }
            else
            {
                DeactivateCheckmark();
            }
        }

        public override void Unfocused()
        {
            _borderSelect.SetActive(false);
        }

        public override void Focused()
        {
            _borderSelect.SetActive(true);
        }
        
        /// <summary>
        /// Hover and selection share one border, so leaving either one hides it even while the
        /// other still applies.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            Focused();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Unfocused();
        }

        public void OnSelect(BaseEventData eventData)
        {
            Focused();
        }

        public void OnDeselect(BaseEventData eventData)
        {
            Unfocused();
        }
    }
}
