/*
 * Loads menus, media synopses, the settings view and the custom-category editors through Unity
 * coroutines. Each step starts a ZappitiClient or Prefabs coroutine, captures its result through a
 * callback into a local, and checks that local once the yield returns. Loaded menus and synopses
 * are appended to the shared Menus list, and each MenuIndex is set to the list count just before
 * the append. Category actions run as chains: a public wrapper starts a coroutine that opens a
 * popup, the popup's submit handler starts the next step, and the last step calls the client,
 * shows a notification and reloads the current menu. The shared _isLoadingView flag blocks a
 * second settings load while one is in progress, and some category steps also clear it.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Components.CollectionChoice;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.Settings;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.Popups;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Assets.Scripts.Controllers.ToolTips;
using System;
using ImageHelpers = Assets.Scripts.Helpers.ImageHelpers;

namespace Assets.Scripts.Controllers.Applications
{
    public partial class ZappitiController : AbstractApplicationController
    {
		#region Menus
		/// <summary>
		/// Fetches a menu by name, passing the current parental-control state, then hands it to
		/// LoadMenuFromResult. The LoadingItem scope covers both the fetch and the menu build, so
		/// the loading state lasts until the new menu reports ready or the load fails.
		/// </summary>
		public IEnumerator LoadMenuByName(MenuName menuName, MenuType menuType)
        {
            using (new LoadingItem())
            {
                // Stays null if the client never invokes the callback. LoadMenuFromResult treats
                // that as a failure.
                MenuResult menu = null;
                yield return StartCoroutine(
                    ZappitiClient.GetMenu(menuName, menuType, ZappitiBusiness.Instance.IsParentalControlActive, delegate (MenuResult result)
                    {
                        menu = result;
                    })
                );
                yield return StartCoroutine(LoadMenuFromResult(menu, menuType));
            }
        }
        /// <summary>
        /// Same flow as LoadMenuByName, but it looks up the menu by a letter key and forwards the
        /// optional stream-filter flag after the callback.
        /// </summary>
        public IEnumerator LoadMenuByLetter(string menuLetter, MenuType menuType, bool isStreamFilterEnabledBySource = false)
        {
            using (new LoadingItem())
            {
                MenuResult menu = null;
                yield return StartCoroutine(
                    ZappitiClient.GetMenu(menuLetter, menuType, ZappitiBusiness.Instance.IsParentalControlActive, delegate (MenuResult result)
                    {
                        menu = result;
                    }, isStreamFilterEnabledBySource)
                );
                yield return StartCoroutine(LoadMenuFromResult(menu, menuType));
            }
        }
        /// <summary>
        /// Rejects the result in three cases: no result, a non-success error code, or a success
        /// with no Menu. In each case it fades the previous menu back in instead of building
        /// anything.
        /// </summary>
        private IEnumerator LoadMenuFromResult(MenuResult menuResult, MenuType menuType)
        {
            if (menuResult == null || menuResult.ErrorCode != ErrorCode.Success || menuResult.Menu == null)
            {
                Debug.LogError("LoadMenuFromResult");
                FadeInLastMenu();
                yield break;
            }
            yield return StartCoroutine(LoadMenu(menuResult.Menu, menuType));
        }
        /// <summary>
        /// Builds the main menu synchronously from the themed "MainMenu" prefab. Setting MenuIndex
        /// to Menus.Count before Add makes the index equal the menu's position, so with two menus
        /// already loaded this one gets index 2.
        /// </summary>
        public void LoadMainMenu()
        {
            var menuComponent = GUIHelper.Instanciate(GUIHelper.GetThemedPrefab("MainMenu"), MenusContainer).GetComponent<ShowcaseMenuComponent>();
            menuComponent.MenuIndex = Menus.Count;
            menuComponent.MenuType = MenuType.MainMenu;
            Menus.Add(menuComponent);
        }
		/// <summary>
		/// Show the new menu information only the first time user land on home menu since this feature release
		/// </summary>
		public IEnumerator ShowNewMenuInfo()
		{
			// Does this version of the MainManu was already seen ?
            if (ZappitiBusiness.Instance.Configuration.IsSequenceDone(TooltipSequences.NewHomeMenu.ToString()))
			{
				// The sequence is already marked as done, so the popup is not shown again.
				yield break;
			}
			
			SimpleFlexibleQuestionPopupComponent confirmPop = null;
			yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>(
				"ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup", Canvas.gameObject, delegate (SimpleFlexibleQuestionPopupComponent result)
			{
				confirmPop = result;
			}
			));
			
			// If the popup could not be loaded, the method returns before the sequence is marked
			// done, so it will be tried again on a later visit.
			if(confirmPop == null)
			{
				yield break;
			}
			
			// A single "Button.Ok" answer that is preselected and destroys the popup when chosen.
			SimpleFlexibleAnswerModel[] pop = new SimpleFlexibleAnswerModel[]{
				new SimpleFlexibleAnswerModel()
				{	
					DefaultSelected = true,
					DestroyOnSelect = true,
					AnswerValue = "Button.Ok"
				}
			};
			// The two strings are localization keys, and DestroyThis is passed as the popup's
			// close action.
			confirmPop.Init(pop, "NewMainMenu.Title", "NewMainMenu.Disclaimer", confirmPop.DestroyThis);
			
			yield return StartCoroutine(confirmPop.WaitForClose());
            // The sequence is recorded only after the popup has closed, so the info counts as seen
            // only once the user has dismissed it.
            ZappitiBusiness.Instance.Configuration.UpdateSequenceState(TooltipSequences.NewHomeMenu.ToString(), true);
		}
        /// <summary>
        /// Instantiates the menu under MenusContainer, registers it in Menus with its index and
        /// type, and sets up sorting keyed by the object's name. It also switches sprite buffering
        /// to random removal. It yields until the menu is ready, so callers resume only once it can
        /// be shown.
        /// </summary>
        public IEnumerator LoadMenu(Menu menu, MenuType menuType)
        {
            var menuComponent = MenuComponent.InstanciateMenu(menu, MenusContainer);
            menuComponent.MenuIndex = Menus.Count;
            menuComponent.MenuType = menuType;
            Menus.Add(menuComponent);

            // InitSort receives the GameObject name that MenuComponent.InstanciateMenu assigned.
            InitSort(menuComponent.gameObject.name, menuComponent);
            SetSpriteBufferStrategy(ImageHelpers.SpriteBufferRemoveStrategy.RandomRemove);

            yield return StartCoroutine(menuComponent.WaitReady());
        }

		/// <summary>
		/// Fetches the media by id and opens a synopsis view matching its type, stacked on top of
		/// the menus. On a fetch failure it goes back to the previous menu instead.
		/// </summary>
		IEnumerator LoadMedia(Guid id, Button button, String animationdirection)
        {
			GameObject synopsisElement;

            using (new LoadingItem())
            {
                MediaResult media = null;
                yield return StartCoroutine(
                    ZappitiClient.GetMedia(id, delegate (MediaResult result)
                    {
                        media = result;
                    })
                );

                if (media == null || media.ErrorCode != ErrorCode.Success)
                {
                    // Any failed or missing result returns the user to the previous menu before
                    // anything is instantiated.
                    GoToPreviousMenu();
                    yield break;
                }

                // if the button is a showcase, we fill up its animated background info again
				// this happend when we go to a showcase from a showcase because the button info are not complete
                if (button.Type == ButtonType.Showcase)
                {
                    // Copies the three animated-background fields from the fetched media onto the
                    // showcase button, so the synopsis gets the complete values.
                    button.AnimatedBackgroundId = media.MediaInfo.AnimatedBackgroundId;
                    button.LastTimeAnimatedBackgroundChecked = media.MediaInfo.LastTimeAnimatedBackgroundChecked;
                    button.IsAnimatedBackgroundEnabled = media.MediaInfo.IsAnimatedBackgroundEnabled;
                }

                // Movie and Music share the MovieSynopsis prefab, and TVEpisode uses
                // TvShowSynopsis. Any other type logs an error and stops without adding a view or
                // navigating back.
                switch (media.MediaInfo.Type)
                {
					case MediaType.Movie:
					case MediaType.Music:
                        synopsisElement = GUIHelper.Instanciate(GUIHelper.GetThemedPrefab("MovieSynopsis"), MenusContainer);
                        // The object name ends with the media id, for example "MovieSynopsis_"
                        // followed by the Guid, so each synopsis instance has its own name.
                        synopsisElement.name =  "MovieSynopsis_" + id;
                        break;
                    case MediaType.TVEpisode:
                        synopsisElement = GUIHelper.Instanciate(GUIHelper.GetThemedPrefab("TvShowSynopsis"), MenusContainer);
                        synopsisElement.name =  "TvShowSynopsis_" + id;
                        break;
                    default:
                        Debug.LogError("Impossible d'instancier un synopsis pour le type " + media.MediaInfo.Type);
                        yield break;
                }
                var synopsis = synopsisElement.GetComponent<SynopsisComponent>();
                synopsis.Media = media.MediaInfo;
                synopsis.Button = button;
				synopsis.AnimationDirection = animationdirection;
				
                // This is called before Add, so the value passed equals the index the synopsis
                // takes in Menus.
                SetActiveMenus(Menus.Count);
                Menus.Add(synopsis);

                // The loading scope stays open until the synopsis reports that its fade-in has
                // finished.
                yield return new WaitUntil(() => { return synopsis.IsFadeInCompleted; });
            }
        }

		#endregion
		
        #region Settings
        public void ShowSettings()
        {
            // Fire-and-forget entry point that passes no result callback.
            StartCoroutine(ShowSettingsCoroutine(null));
        }
        public IEnumerator ShowSettingsCoroutine(Action<SettingsComponent> onResult)
        {
            // Drops the request if another settings load is already in progress. In that case the
            // callback is never invoked.
            if(_isLoadingView)
            {
                yield break;
            }
            _isLoadingView = true;

            SettingsComponent settingsComponent = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SettingsComponent>("ContextualViews/Settings/Settings", Canvas, delegate (SettingsComponent view)
            {
                settingsComponent = view;
            }));
            // The callback runs only when one was supplied and the view actually loaded.
            if (onResult != null && settingsComponent != null)
                onResult(settingsComponent);
            // The flag is cleared whether or not the view was created, so a failed load does not
            // block later attempts.
            _isLoadingView = false;
        }
        #endregion
        #region categories
        /// <summary>
        /// Each public category action only starts its coroutine, so it can be called from
        /// non-coroutine UI handlers and returns at once.
        /// </summary>
        public void CreateCategory()
        {
            StartCoroutine(CreateCategoryNameCoroutine());
        }
        public void MoveCategory(Button source)
        {
            StartCoroutine(MoveCategoryCoroutine(source));
        }
        public void EditCategory(Button source)
        {
            StartCoroutine(EditCategoryNameCoroutine(source));
        }
        public void DeleteCategory(Guid categoryId)
        {
            StartCoroutine(DeleteCategoryCoroutine(categoryId));
        }
        public void ResetCategories()
        {
            StartCoroutine(ResetCategoriesCoroutine());
        }
        public void EditCategoryLinks(Button button)
        {
            StartCoroutine(EditCategoryLinksCoroutine(button));
        }

        /// <summary>
        /// Loads every texture in the current theme's Categories folder, skips those whose name
        /// contains "Back" (a case-sensitive match), and wraps each one with its texture name as
        /// IconName. That name is what the picker returns as the selected image.
        /// </summary>
        private ImagePickerElementButton[] GetCategoryIcons()
        {
            return Resources.LoadAll<Texture2D>(
                "Themes/" + ZappitiBusiness.Instance.Settings.Theme + "/Categories/")
                .Where(tex => !tex.name.Contains("Back"))
                .Select(tex => new ImagePickerElementButton() { IconName = tex.name, Texture = tex })
                .ToArray();
        }

        /// <summary>
        /// Preparing each category before sending them to the Image Picker
        /// </summary>
        private ImagePickerElementButton[] PrepareCategoriesButtons(Category[] listCategories)
        {
            // Keeps the input order, one button per category. A category whose icon hash gives no
            // sprite still gets a button, just without a texture.
            List<ImagePickerElementButton> categories = new List<ImagePickerElementButton>();

            foreach (var category in listCategories)
            {
                ImagePickerElementButton cat = new ImagePickerElementButton() { Id = category.Id, Name = category.Name };

                Sprite catSprite = ZappitiBusiness.Instance.GetSpriteFromResource(category.IconHash);

                if (catSprite != null)
                    cat.Texture = catSprite.texture;

                categories.Add(cat);
            }

            return categories.ToArray();
        }
        
        /// <summary>
        /// Retrieving every custom category and user category already set on the selected media
        /// </summary>
        private IEnumerator EditCategoryLinksCoroutine(Button source)
        {
            // Stays null when the client returns no category list, which ends the flow below.
            Category[] listCategories = null;

            yield return StartCoroutine(
                ZappitiClient.GetCategories(delegate(CategoriesResult result)
                {
                    listCategories = result.ListOfCategories;
                })
            );
            
            if(listCategories == null)
            {
                yield break;
            }
            
            ItemCategoriesResult itemCategories = null;

            // The Movie default is overwritten by each branch. Button types outside the five
            // listed stop the flow, and ContinueWatching buttons are treated as episodes.
            ItemType itemType = ItemType.Movie;
            if (source.Type == ButtonType.Movie) itemType = ItemType.Movie;
            else if (source.Type == ButtonType.TvShow) itemType = ItemType.TvShow;
            else if (source.Type == ButtonType.Stream) itemType = ItemType.Stream;
            else if (source.Type == ButtonType.PlayList) itemType = ItemType.PlayList;
            else if (source.Type == ButtonType.ContinueWatching) itemType = ItemType.Episode;
            else yield break;


            yield return StartCoroutine(ZappitiClient.GetAssociatedCategories(source.Id, itemType,
                delegate (ItemCategoriesResult result)
                {
                    itemCategories = result;
                })
            );

            // Only an explicit Failed code is treated as a failure here. Any other code goes on to
            // the association check.
            if(itemCategories == null || itemCategories.ErrorCode == ErrorCode.Failed)
            {
                Debug.LogError("Failed to retrieve associated categories.");
                yield break;
            }

            List<Guid> CategoriesIdsAlreadyLinkedToThisMedia = new List<Guid>();

            if (itemCategories.AssociatedCategories == null)
            {
                Debug.LogError("Categories not found.");
                yield break;
            }

            // Keeps only associated ids that also appear in the full category list. An id listed
            // twice in AssociatedCategories is added twice.
            foreach(var id in itemCategories.AssociatedCategories)
            {
                foreach(var cat in listCategories)
                {
                    if(cat.Id == id)
                    {
                        CategoriesIdsAlreadyLinkedToThisMedia.Add(id);
                    }
                }
            }



            // Puts linked categories first and the rest after, each group in server order. For
            // categories [A, B, C] with C linked, the picker shows [C, A, B].
            List<Category> finalList = new List<Category>();

            foreach (var category in listCategories)
            {
                if (CategoriesIdsAlreadyLinkedToThisMedia.Contains(category.Id))
                {
                    finalList.Add(category);
                }
            }
            foreach (var category in listCategories)
            {
                if (!CategoriesIdsAlreadyLinkedToThisMedia.Contains(category.Id))
                {
                    finalList.Add(category);
                }
            }
            
            ImagePickerComponent imagePickerComponent = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<ImagePickerComponent>("ContextualViews/PopupWindows/ImagePickerView", CanvasGrid, delegate (ImagePickerComponent result)
            {
                imagePickerComponent = result;
            }));

            if(imagePickerComponent == null)
            {
                yield break;
            }

            imagePickerComponent.Title.text = "EditMedia.EditCategoryLinksTitle";
            imagePickerComponent.Disclaimer.text = "EditMedia.EditCategoryLinksDisclaimer";
            // Multiple-selection mode, so several categories can be toggled. The linked ones are
            // preselected just below.
            imagePickerComponent.ApplyBehaviour(ImagePickerBehaviour.NormalModeMultiple);
            
            imagePickerComponent.Prepare(PrepareCategoriesButtons(finalList.ToArray()));
            imagePickerComponent.PreActivateById(CategoriesIdsAlreadyLinkedToThisMedia);
            
            // On submit it sends the item id from the association result together with whatever
            // ids are selected at that moment.
            imagePickerComponent.OnSubmit.AddListener(delegate ()
            {
                StartCoroutine(EditCategoryLinksProcess(itemCategories.Id, imagePickerComponent.GetIdsSelected()));
            });

            // Keeps this coroutine alive until the picker closes. The save runs separately from
            // the submit handler.
            yield return StartCoroutine(imagePickerComponent.WaitForClose());
        }

        /// <summary>
        /// Edit the Association between the categories and a specific media
        /// </summary>
        private IEnumerator EditCategoryLinksProcess(Guid itemId, List<Guid> categoriesUpdated)
        {
            EditCategoryLinksResult editResult = new EditCategoryLinksResult();

            // A null selection sends nothing and shows no notification.
            if(categoriesUpdated == null)
            {
                yield break;
            }

            yield return StartCoroutine(
                ZappitiClient.SetAssociatedCategories(itemId, categoriesUpdated.ToArray(), delegate (EditCategoryLinksResult result)
                {
                    editResult = result;
                })
            );

            // A missing result or any non-success code shows the error notification.
            if(editResult == null || editResult.ErrorCode != ErrorCode.Success)
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("EditMedia.EditCategoryLinksError"), NotificationType.Error);
            }
            else
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("EditMedia.EditCategoryLinksComplete"), NotificationType.Information);
                // A visible showcase is asked to reload so it reflects the new links.
                if (ShowcaseMenuComponent.IsShowcaseActive())
                    ShowcaseMenuComponent.Instance.AskToReloadShowcase();
            }
        }
        
        /// <summary>
        /// Handling the naming of the Category
        /// </summary>
        private IEnumerator CreateCategoryNameCoroutine()
        {
            // First step of category creation. The name entered here is passed to the image
            // picker, whose submit then calls CreateCategoryProcess.
            PopupInputFieldComponent createCategoryPopupName = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<PopupInputFieldComponent>(
                "ContextualViews/PopupWindows/PopupInputFieldView", Canvas,
                delegate(PopupInputFieldComponent result)
                {
                    createCategoryPopupName = result;
                }
            ));
            if (createCategoryPopupName == null) yield break;

            createCategoryPopupName.Title.text = "CustomCategory.NewNameTitle";
            createCategoryPopupName.PlaceHolder.text = "CustomCategory.NewNamePlaceHolder";
            // Caps the name length with the same limit the rename popup uses.
            createCategoryPopupName.TargetField.characterLimit = _maxLenghtCategoryTitle;
        
            // This popup shows no disclaimer, whereas the rename flow fills one in.
            Destroy(createCategoryPopupName.Disclaimer);
            
            createCategoryPopupName.OnSubmit.AddListener(delegate()
            {
                // The field text is read when the user submits, not when the listener is added.
                StartCoroutine(CreateCategoryImageCoroutine(createCategoryPopupName.TargetField.text));
            });
            yield return StartCoroutine(createCategoryPopupName.WaitForClose());
        }
        
        /// <summary>
        /// Handling the Image Picker of the Image selection
        /// </summary>
        private IEnumerator CreateCategoryImageCoroutine(string previousStepNameCategory)
        {
            ImagePickerComponent imagePickerComponent = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<ImagePickerComponent>("ContextualViews/PopupWindows/ImagePickerView", CanvasGrid, delegate(ImagePickerComponent result)
            {
                imagePickerComponent = result;
            }));

            if(imagePickerComponent == null)
            {
                yield break;
            }

            imagePickerComponent.Title.text = "CustomCategory.NewImageTitle";
            imagePickerComponent.Disclaimer.text = "CustomCategory.NewImageDisclaimer";
            // Set true here, whereas the edit flow sets it to false.
            imagePickerComponent.ValidationMandatory = true;
            imagePickerComponent.Prepare(GetCategoryIcons());
            imagePickerComponent.ApplyBehaviour(ImagePickerBehaviour.NormalMode);
        
            
            imagePickerComponent.OnSubmit.AddListener(delegate ()
            {
                // The selected texture's name, as produced by GetCategoryIcons, becomes the new
                // category's icon name.
                StartCoroutine(CreateCategoryProcess(previousStepNameCategory, imagePickerComponent.GetImageSelected()));
            });

            yield return StartCoroutine(imagePickerComponent.WaitForClose());
        }
        
        /// <summary>
        /// Sending the Callback to the CreateCustomCategory method with both Name and Image
        /// </summary>
        private IEnumerator CreateCategoryProcess(string categoryName, string iconName)
        {
            // Creates the category from the chosen name and icon. A null result shows no
            // notification. On success the current menu reload is started but not awaited.
            CreateCategoryResult createCategoryResult = null;
            yield return StartCoroutine(
                ZappitiClient.CreateCustomCategory(categoryName, iconName, delegate (CreateCategoryResult result)
                {
                    createCategoryResult = result;
                })
            );

            if (createCategoryResult != null)
            {
                if (createCategoryResult.ErrorCode == ErrorCode.Success)
                {
                    NotifierHelper.Show(LocalizationComponent.TranslateText("CustomCategory.CreationComplete"), NotificationType.Information);
                    StartCoroutine(ReloadCurrentMenu());
                }
                else
                {
                    NotifierHelper.Show(LocalizationComponent.TranslateText("CustomCategory.FailedToCreate"), NotificationType.Error);
                }
            }
        }

        private IEnumerator EditCategoryNameCoroutine(Button source)
        {
            // Only Custom categories can be renamed. Any other category type gets an error
            // notification and no popup.
            if (source.CategoryType != CategoryType.Custom)
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("Category.CantEditLegacy"), NotificationType.Error);
                yield break;
            }
            PopupInputFieldComponent editCategoryPopupName = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<PopupInputFieldComponent>(
                "ContextualViews/PopupWindows/PopupInputFieldView", Canvas, delegate (PopupInputFieldComponent result)
            {
                editCategoryPopupName = result;
            }
            ));
            if (editCategoryPopupName == null) yield break;

            // The title inserts the raw button text, while the input field is prefilled with its
            // translated form.
            editCategoryPopupName.Title.text =  string.Format(LocalizationComponent.TranslateText("CustomCategory.EditNameTitle"), source.Text);
            editCategoryPopupName.PlaceHolder.text = "CustomCategory.EditNamePlaceHolder";
            editCategoryPopupName.TargetField.text = LocalizationComponent.TranslateText(source.Text);
            editCategoryPopupName.TargetField.characterLimit = _maxLenghtCategoryTitle;
            editCategoryPopupName.Disclaimer.text = "CustomCategory.EditNameDisclaimer";
            editCategoryPopupName.OnSubmit.AddListener(delegate ()
            {
                // The category id and current icon are captured from the button, and the new name
                // is read when the user submits.
                StartCoroutine(EditCategoryImageCoroutine(source.Id, source.Icon, editCategoryPopupName.TargetField.text));
            });
            yield return StartCoroutine(editCategoryPopupName.WaitForClose());
        }

        /// <summary>
        /// Second edit step. It lets the user keep or change the icon and passes the name from the
        /// first step through unchanged.
        /// </summary>
        private IEnumerator EditCategoryImageCoroutine(Guid categoryId, string previousIcon, string previousStepNameCategory)
        {
            ImagePickerComponent imagePickerComponent = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<ImagePickerComponent>("ContextualViews/PopupWindows/ImagePickerView", CanvasGrid, delegate (ImagePickerComponent result)
            {
                imagePickerComponent = result;
            }));

            if (imagePickerComponent == null)
            {
                yield break;
            }

            imagePickerComponent.Title.text = string.Format(LocalizationComponent.TranslateText("CustomCategory.EditImageTitle"), previousStepNameCategory);
            // Removes the disclaimer's whole GameObject, not just its text.
            Destroy(imagePickerComponent.Disclaimer.gameObject);
            imagePickerComponent.ValidationMandatory = false;
            imagePickerComponent.Prepare(GetCategoryIcons());
            imagePickerComponent.ApplyBehaviour(ImagePickerBehaviour.NormalMode);
            // Preselects the category's current icon, so submitting without a change keeps it.
            imagePickerComponent.PreActivateByIconName(previousIcon);

            imagePickerComponent.OnSubmit.AddListener(delegate ()
            {
                StartCoroutine(EditCategoryProcess(categoryId, previousStepNameCategory, imagePickerComponent.GetImageSelected()));
            });

            yield return StartCoroutine(imagePickerComponent.WaitForClose());
        }

        /// <summary>
        /// Sending the Callback to the EditCustomCategory method with both Name and Image,
        /// This will edit both Name and Image, even if only one is updated
        /// </summary>
        private IEnumerator EditCategoryProcess(Guid categoryId, string categoryName, string iconHash)
        {
            // Sends both name and icon, with null as the fourth argument. A null result skips all
            // notifications, but the flag at the end is still cleared.
            EditCategoryResult editCategoryResult = null;
            yield return StartCoroutine(
                ZappitiClient.EditCustomCategory(categoryId, categoryName, iconHash, null, delegate (EditCategoryResult result)
                {
                    editCategoryResult = result;
                })
            );

            if (editCategoryResult != null)
            {
                if (editCategoryResult.ErrorCode == ErrorCode.Success)
                {
                    NotifierHelper.Show(LocalizationComponent.TranslateText("CustomCategory.EditComplete"), NotificationType.Information);
                    StartCoroutine(ReloadCurrentMenu());

                    // After a successful edit, an active showcase is fully reloaded as well as the
                    // current menu.
                    if (ShowcaseMenuComponent.IsShowcaseActive())
                        ShowcaseMenuComponent.Instance.Reload();
                }
                else
                {
                    NotifierHelper.Show(LocalizationComponent.TranslateText("CustomCategory.FailedToEdit"), NotificationType.Error);
                }
            }
            // Clears the shared flag that ShowSettingsCoroutine checks, whatever the edit's
            // outcome.
            _isLoadingView = false;
        }

        private IEnumerator DeleteCategoryCoroutine(Guid categoryId)
        {
            // Opens a yes/no confirmation. The delete runs only from the OnYes handler, and this
            // coroutine ends right after wiring it, without waiting for the popup to close.
            SimpleConfirmPopup deleteCategoryPopup = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleConfirmPopup>(
                "ContextualViews/PopupWindows/SimpleConfirmBox", Canvas, delegate(SimpleConfirmPopup result)
                {
                    deleteCategoryPopup = result;
                }
            ));
            if (deleteCategoryPopup == null) yield break;

            deleteCategoryPopup.Title.text = "Category.DeleteTitle";
            deleteCategoryPopup.Disclaimer.text = "Category.DeleteDisclaimer";
            deleteCategoryPopup.OnYes = delegate()
            {
                StartCoroutine(DeleteCategoryProcess(categoryId));
            };
            _isLoadingView = false;
        }
        
        /// <summary>
        /// Deletes the category and reports the outcome. On success the current menu reload is
        /// started but not awaited.
        /// </summary>
        private IEnumerator DeleteCategoryProcess(Guid categoryId)
        {
            DeleteCategoryResult deleteCategoryResult = null;
            yield return StartCoroutine(ZappitiClient.DeleteCategory(categoryId,
                delegate (DeleteCategoryResult result)
                {
                    deleteCategoryResult = result;
                })
            );
            if (deleteCategoryResult.ErrorCode == ErrorCode.Success)
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("Category.SuccessfullyDeleted"), NotificationType.Information);
                StartCoroutine(ReloadCurrentMenu());
            }
            else
                NotifierHelper.Show(LocalizationComponent.TranslateText("Category.FailedToDelete"), NotificationType.Error);

            // An active showcase is reloaded after the attempt, whether or not the delete
            // succeeded.
            if (ShowcaseMenuComponent.IsShowcaseActive())
                ShowcaseMenuComponent.Instance.Reload();
        }
        
        
        /// <summary>
        /// Opens the category placer for the source button and waits for it to close.
        /// </summary>
        private IEnumerator MoveCategoryCoroutine(Button source)
        {
            CategoryPlacerComponent categoryPlacer = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<CategoryPlacerComponent>(
                "ContextualViews/PopupWindows/CategoryPlacer", Canvas, delegate(CategoryPlacerComponent result)
                {
                    categoryPlacer = result;
                }
            ));
            if (categoryPlacer == null) yield break;

            categoryPlacer.CategorySource = source;
            yield return StartCoroutine(categoryPlacer.WaitForClose());
            // The current menu is reloaded after every close of the placer, whatever happened
            // inside it.
            StartCoroutine(ReloadCurrentMenu());
        }
        
        #endregion
    }
}
