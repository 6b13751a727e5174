/*
 * A season entry in the rescrape view's season list, built on Unity's Button. Prepare stores the
 * owning RescrapTvShowComponent and the season number. When the event system selects the button or
 * the pointer enters it, OnSelect asks the owner to show that season's episodes, and the owner
 * responds by calling Selected, Unselect and the checkmark methods. The status field drives the
 * colors: Unselected shows a transparent background and the unselected text color, while any other
 * status shows the main color and the selected text color.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components.RescrapView
{
    public class RescrapTvShowSeasonButtonComponent : Button
    {
        [SerializeField]
        private Color _mainColor;
        [SerializeField]
        private Color _textColorUnselected;
        [SerializeField]
        private Color _textColorSelected;
        [SerializeField]
        private Text _text;
        [SerializeField]
        private GameObject _checkmark;
        private ButtonStatusEnum _buttonStatus;
        private Image _mainImage;
        private RescrapTvShowComponent _reference;
        /// <summary>
        /// Used by the owner for every lookup; set once in Prepare.
        /// </summary>
        private int _seasonNumber;

        private void Awake()
        {
            _mainImage = GetComponent<Image>();
            // The checkmark starts hidden; the owner sets it after a season is shown.
            DeactivateCheckmark();
        }

        private void UpdateVisuals()
        {
            if(_buttonStatus == ButtonStatusEnum.Unselected)
            {
                // Fully transparent, so an unselected button shows no background.
                _mainImage.color = new Color(0, 0, 0, 0);
                _text.color = _textColorUnselected;
            }
            else
            {
                _mainImage.color = _mainColor;
                _text.color = _textColorSelected;
            }
        }

        public bool IsCheckmarked()
        {
            return _checkmark.activeSelf;
        }

        public void ActivateCheckmark()
        {
            _checkmark.SetActive(true);
        }

        public void DeactivateCheckmark()
        {
            _checkmark.SetActive(false);
        }

        public int GetSeasonNumber()
        {
            return _seasonNumber;
        }

        public void Prepare(RescrapTvShowComponent reference, string text, int seasonNumber)
        {
            _reference = reference;
            _seasonNumber = seasonNumber;
            _text.text = text;
        }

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

        public override void OnPointerEnter(PointerEventData eventData)
        {
            // Hovering is treated as selection, so moving the pointer over a season loads its
            // episodes.
            OnSelect(eventData);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            OnDeselect(eventData);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            // Skips the call when the button is already Selected. Prepare must have run first,
            // since _reference is used here.
            if(_buttonStatus != ButtonStatusEnum.Selected)
            {
                _reference.ShowEpidodesFromSeason(_seasonNumber);
            }
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            // Only a Highlighted button is reset, so a Selected season keeps its look when focus
            // moves to the episode list.
            if(_buttonStatus == ButtonStatusEnum.Highlighted)
            {
                Unselect();
            }
        }

        public void Highlight()
        {
            // UpdateVisuals gives Highlighted the same colors as Selected, but OnDeselect clears
            // it.
            _buttonStatus = ButtonStatusEnum.Highlighted;
            UpdateVisuals();
        }

        public void Unselect()
        {
            _buttonStatus = ButtonStatusEnum.Unselected;
            UpdateVisuals();
        }

        public void Selected()
        {
            _buttonStatus = ButtonStatusEnum.Selected;
            UpdateVisuals();
        }
    }
}
