/*
 * Shows a scrolling grid of selectable images and collects either one chosen icon name or a set of
 * selected ids. Awake clears the container and initialises it with the element prefab and this
 * picker. A caller then applies a behaviour, passes the elements to Prepare and may preselect some
 * by icon name or id; Prepare splits the elements into rows sized from the container width.
 * SetImageSelectedSingle and AddNewId/RemoveId record selections. Validate raises OnSubmit and
 * closes, while cancelling depends on the behaviour. WaitForClose lets a caller wait until the
 * popup is gone.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.Popups;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Popups
{
    /// <summary>
    /// One selectable image: its id, icon name, display name and texture.
    /// </summary>
    public class ImagePickerElementButton
    {
        public Guid Id { get; set; }
        public string IconName { get; set; }
        public string Name { get; set; }
        public Texture2D Texture { get; set; }
    }

    /// <summary>
    /// One row of elements, handed to the scroll list as a single item.
    /// </summary>
    public class ImagePickerElementBundle
    {
        public ImagePickerElementBundle(ImagePickerElementButton[] list)
        {
            this.List = list;
        }

        public ImagePickerElementButton[] List { get; private set; }
    }

    public class ImagePickerComponent : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the most recently awoken picker.
        /// </summary>
        public static ImagePickerComponent Instance;

        /// <summary>
        /// Number of elements per row, computed in Prepare from the container width.
        /// </summary>
        public int SubElementsCount { get; private set; }

        /// <summary>
        /// When true, the validate button stays disabled until an icon has been chosen.
        /// </summary>
        public bool ValidationMandatory = false;
        public UnityEvent OnSubmit;
        public Text Title;
        public Text Disclaimer;
        public Button ValidateButton;
        public GameObject Footer;
        public GameObject ImagePickerElementPrefab;
        public ScrollListImagePicker ImagePickerContainer;

        private bool _isDisposed;
        /// <summary>
        /// Icon name of the single selection; an empty string means nothing is chosen yet.
        /// </summary>
        private string _imageSelected;

        // privates 
        private ImagePickerSubElementComponent _lastImagePickerElementSelected;
        /// <summary>
        /// Ids chosen in multiple-selection use; AddNewId and RemoveId keep it free of duplicates.
        /// </summary>
        private List<Guid> _idsSelected;
        private ImagePickerBehaviour _behaviour;
        /// <summary>
        /// When true, choosing an image unselects the previous one; ApplyBehaviour sets it to false
        /// for both multiple modes, and nothing shown sets it back.
        /// </summary>
        public bool UnselectLast = true;

        private void Awake()
        {
            Instance = this;
            _isDisposed = false;
            _imageSelected = "";
            _idsSelected = new List<Guid>();
            ImagePickerContainer.Clear();
            ImagePickerContainer.Init(this.ImagePickerElementPrefab, this);
        }

        /// <summary>
        /// The footer stays visible only for NormalMode and NormalModeMultiple; every other
        /// behaviour hides it.
        /// </summary>
        public void ApplyBehaviour(ImagePickerBehaviour behaviour)
        {
            switch (behaviour)
            {
                case ImagePickerBehaviour.NormalMode: break;
                case ImagePickerBehaviour.NormalModeMultiple: break;
                default: Footer.SetActive(false); break;
            }

            if (behaviour == ImagePickerBehaviour.PlayerModeMultiple || behaviour == ImagePickerBehaviour.NormalModeMultiple) UnselectLast = false;
            _behaviour = behaviour;
        }

        public ImagePickerBehaviour GetBehaviour()
        {
            return _behaviour;
        }

        /// <summary>
        /// Forces a canvas update first, so the container's width is current before rows are sized:
        /// a width of 700 gives 700 / 140 = 5 elements per row.
        /// </summary>
        public void Prepare(ImagePickerElementButton[] buttons)
        {
            Canvas.ForceUpdateCanvases();

            var width = ImagePickerContainer.GetComponent<RectTransform>().sizeDelta.x;
            this.SubElementsCount = (int)(width / 140);

            var subLists = this.SplitToSublists(buttons, this.SubElementsCount);

            ImagePickerContainer.Add(subLists.Select(k => new ImagePickerElementBundle(k)).ToArray());
        }

        /**
         * Permet de créer une liste de listes équitable qui seront utilisés par les elements du ScrollListImagePicker
         */
        private ImagePickerElementButton[][] SplitToSublists(ImagePickerElementButton[] source, int count)
        {
            // Groups elements by index / count, so 12 elements with count 5 give rows of 5, 5 and
            // 2, in the original order.
            return source
                .Select((x, i) => new { Index = i, Value = x })
                .GroupBy(x => x.Index / count)
                .Select(x => x.Select(v => v.Value).ToArray())
                .ToArray();
        }

        void Update()
        {
            DetectDigitPress();

            if (ValidateButton == null) return;

            ValidateButton.interactable = true;
            // Re-evaluated every frame, so the button enables as soon as an icon name is set.
            if (ValidationMandatory && _imageSelected == "") ValidateButton.interactable = false;

        }

        public void CancelEvent()
        {
            StartCoroutine(CancelEventCoroutine());
        }

        IEnumerator CancelEventCoroutine()
        {
            // Back validates in PlayerModeBackIsValidate.
            if (_behaviour == ImagePickerBehaviour.PlayerModeBackIsValidate)
            {
                Validate();
                yield break;
            }

            // In PlayerModeMultiple, back asks for confirmation. Yes validates, No closes the
            // picker without submitting, and Cancel returns focus to the picker. If the popup
            // fails to load, nothing happens.
            if (_behaviour == ImagePickerBehaviour.PlayerModeMultiple)
            {
                SimpleFlexibleQuestionPopupComponent confirmPop = null;
                yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup",
                    RootController.Instance.CurrentApplication.Canvas, (SimpleFlexibleQuestionPopupComponent result) => { confirmPop = result; }));

                if (confirmPop == null) yield break;

                var answers = new[]
                {
                    new SimpleFlexibleAnswerModel { DefaultSelected = true, OnSelected = () => { Validate(); }, AnswerValue = "Button.Yes" },
                    new SimpleFlexibleAnswerModel { DestroyOnSelect = true, OnSelected = () => { Destroy(gameObject); }, AnswerValue = "Button.No" },
                    new SimpleFlexibleAnswerModel { DestroyOnSelect = true, AnswerValue = "Button.Cancel", OnSelected = FocusBack}
                };
                confirmPop.Init(answers, "EditMedia.EditCategoryLinksConfirmTitle", "EditMedia.EditCategoryLinksConfirmDisclaimer", confirmPop.DestroyThis);
                // Cancelling the confirmation popup by its own cancel also refocuses the picker.
                confirmPop.GetComponent<ViewComponent>().OnCancel.AddListener(FocusBack);
                yield break;
            }

            // All other behaviours close without submitting.
            Destroy(gameObject);
        }

        void FocusBack()
        {
            gameObject.GetComponent<ViewComponent>().FocusIn();
        }

        void Cancel()
        {
            Destroy(gameObject);
        }

        void OnDestroy()
        {
            _isDisposed = true;
        }

        public string GetImageSelected()
        {
            return _imageSelected;
        }

        public IEnumerator WaitForClose()
        {
            while (!_isDisposed)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Active only while this view has focus. Digit n seeks to n times 10 percent of the list
        /// (key 3 goes to 0.3), and the message is shown only when SeekPercent returns true.
        /// </summary>
        private void DetectDigitPress()
        {
            if (!NavigationController.Instance.HasFocus(GetComponent<ViewComponent>())) return;

            int pageMove;
            if (Input.GetButtonUp(InputEnum.key_0.ToString())) { pageMove = 0; }
            else if (Input.GetButtonUp(InputEnum.key_1.ToString())) { pageMove = 10; }
            else if (Input.GetButtonUp(InputEnum.key_2.ToString())) { pageMove = 20; }
            else if (Input.GetButtonUp(InputEnum.key_3.ToString())) { pageMove = 30; }
            else if (Input.GetButtonUp(InputEnum.key_4.ToString())) { pageMove = 40; }
            else if (Input.GetButtonUp(InputEnum.key_5.ToString())) { pageMove = 50; }
            else if (Input.GetButtonUp(InputEnum.key_6.ToString())) { pageMove = 60; }
            else if (Input.GetButtonUp(InputEnum.key_7.ToString())) { pageMove = 70; }
            else if (Input.GetButtonUp(InputEnum.key_8.ToString())) { pageMove = 80; }
            else if (Input.GetButtonUp(InputEnum.key_9.ToString())) { pageMove = 90; }
            else return;

            if (ImagePickerContainer.SeekPercent((pageMove / 100f)))
            {
                NotifierHelper.Show(string.Format(LocalizationComponent.TranslateText("Messages.GotoPage"), pageMove), NotificationType.Information);
            }
        }

        /// <summary>
        /// OnSubmit listeners run before Destroy, while the picker still holds its selection for
        /// them to read.
        /// </summary>
        public void Validate()
        {
            if (this.OnSubmit != null)
                this.OnSubmit.Invoke();

            Destroy(gameObject);
        }

        /// <summary>
        /// Records the icon name and remembers the source, so the next choice can unselect it. A
        /// choice made by the user in PlayerModeBackIsCancel or PlayerModeBackIsValidate submits at
        /// once.
        /// </summary>
        public void SetImageSelectedSingle(ImagePickerSubElementComponent source, bool byUser)
        {
            _imageSelected = source.IconName;
            if (UnselectLast) DeselectLastButton();
            _lastImagePickerElementSelected = source;

            if (byUser)
            {
                if (_behaviour == ImagePickerBehaviour.PlayerModeBackIsCancel || _behaviour == ImagePickerBehaviour.PlayerModeBackIsValidate)
                {
                    Validate();
                }
            }
        }

        /**
         * Permet de désélectionner le dernier bouton sélectionné ("icon white" -> "icon not selected")
         */
        private void DeselectLastButton()
        {
            // Nothing to unselect before the first choice.
            if (_lastImagePickerElementSelected == null)
                return;

            _lastImagePickerElementSelected.Unselect();
        }

        /// <summary>
        /// Only active children are searched. Every element whose icon name occurs anywhere inside
        /// previousIcon is selected, so more than one can match.
        /// </summary>
        public void PreActivateByIconName(string previousIcon)
        {
            foreach (Transform allEvent in this.GetComponentsInChildren<Transform>())
            {

                ImagePickerSubElementComponent test = allEvent.GetComponent<ImagePickerSubElementComponent>();
                if (test != null)
                {
                    if (previousIcon.Contains(test.IconName))
                    {
                        test.Select(false);
                    }
                }

            }
        }

        /// <summary>
        /// Selects every active element whose id is in the given list.
        /// </summary>
        public void PreActivateById(List<Guid> categoriesIdsAlreadyLinkedToThisMedia)
        {
            foreach (Transform allEvent in this.GetComponentsInChildren<Transform>())
            {

                ImagePickerSubElementComponent imagePicker = allEvent.GetComponent<ImagePickerSubElementComponent>();
                if (imagePicker != null)
                {
                    if (categoriesIdsAlreadyLinkedToThisMedia.Contains(imagePicker.Id))
                    {
                        imagePicker.Select(false);
                    }
                }

            }
        }

        /// <summary>
        /// Returns the live list, so changes made through AddNewId and RemoveId show in it.
        /// </summary>
        public List<Guid> GetIdsSelected()
        {
            return _idsSelected;
        }

        public void RemoveId(Guid id)
        {
            if (_idsSelected.Contains(id)) _idsSelected.Remove(id);
        }

        public void AddNewId(Guid id)
        {
            if (!_idsSelected.Contains(id)) _idsSelected.Add(id);
        }

        public bool IsMyIdOnYourList(Guid id)
        {
            return _idsSelected.Contains(id);
        }

        /// <summary>
        /// Same width that Prepare uses to size rows.
        /// </summary>
        public float GetWidth()
        {
            return ImagePickerContainer.GetComponent<RectTransform>().sizeDelta.x;
        }
    }
}
