/*
 * Serves as the base for menu-bar panels. Subclasses supply Toogle, Reset and OnClose and set
 * Context, and the public handlers here are the actions those panels wire to their buttons and
 * toggles. Most handlers first dismiss the root menu bar through Close and then forward to a
 * controller singleton. Item actions take the item from Context.Source cast to Button. The Is...
 * queries feed toggle states back, and the ValueChanged handlers write filter changes under the
 * same SeenState name keys that IsSeenOn, IsUnSeenOn and IsOnGoingOn read.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.Models.MenuBar;
using UnityEngine;
using Renvetec.Api.Common;

namespace Assets.Scripts.Components
{
    public abstract class AbstractContextualBarComponent : MonoBehaviour
    {
        public abstract void Toogle(MenuBarContextHolder ctxHolder = null, bool contextualOnly = false);
        public abstract void Reset();
        public abstract void OnClose(bool forceClose = false);

        /// <summary>
        /// Only a get/set flag; nothing in this class writes it, and Close checks the root menu
        /// bar's own IsVisible rather than this one.
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// Acts on the root controller's MenuBar, not on this instance, and only when that bar
        /// reports itself visible. Passing true to OnClose asks for a forced close, so calling
        /// Close while the bar is hidden does nothing.
        /// </summary>
        public void Close()
        {
            if (RootController.Instance.MenuBar.IsVisible)
            {
                RootController.Instance.MenuBar.OnClose(true);
            }
        }

        /// <summary>
        /// The protected setter leaves assigning it to subclasses. Every handler below that reads
        /// Context.Source dereferences Context without a check, so it has to be set before any of
        /// them runs.
        /// </summary>
        public MenuBarContext Context { get; protected set; }

        public void ShowCurrentTasks()
        {
            Close();
            ZappitiController.Instance.NotificatorShow();
        }

        /// <summary>
        /// Unlike most handlers, the controller action runs before Close here, as in Disconnect,
        /// StartScas and ShowSettings, so the menu bar is dismissed only after the call returns.
        /// </summary>
        public void SwapServer()
        {
            ZappitiController.Instance.SwapCollection();
            Close();
        }

        public void ShowRemoteHelper()
        {
            // The coroutine is started on the root controller, so its lifetime follows that object
            // rather than this panel, and the menu bar is left open.
            RootController.Instance.StartCoroutine(RootController.Instance.ShowRemoteHelper());
        }

        public void Disconnect()
        {
            ZappitiController.Instance.GoToLogin();
            Close();
        }

        public void StartScas()
        {
            ZappitiController.Instance.Scan(false, false, false);
            Close();
        }
        public void LaunchBlindTestPicture()
        {
            Close();
            ZappitiController.Instance.LaunchBlindTestPicture();
        }
        public void GoToZappitiMarket()
        {
            Close();
            ZappitiController.Instance.GoToZappitiMarket();
        }
        public void ShowSortOptions()
        {
            Close();
            ZappitiController.Instance.ShowSortPopup();
        }

        /* Call ZappitiController */

        public void EditSelected()
        {
            Close();
            // Close runs before the cast, so the menu bar is dismissed even when the source is not
            // a Button. The as cast yields null instead of throwing, and the edit is then skipped;
            // the other item handlers below follow this shape.
            var button = Context.Source as Button;
            if (button != null)
            {
                ZappitiController.Instance.EditSelected(button);
            }
        }

        public void ReScrapSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null) ZappitiController.Instance.ReScrapSelected(button);
        }

        public void ReScrapToEmptySelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null) ZappitiController.Instance.ReScrapToEmptySelected(button);
        }

        public void SetPictureSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null) ZappitiController.Instance.SetPictureSelected(button);
        }

        public void GroupSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null) ZappitiController.Instance.GroupSelected(button);
        }

        public void DownloadSubtitleSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null) ZappitiController.Instance.DownloadSelectedSubtitles(button);
        }


        public void LaunchTrailerSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null) ZappitiController.Instance.LaunchSelectedTrailer(button);
        }

        public void ShowYoutubeBonus()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null) ZappitiController.Instance.InitBonusMenu(button);
        }

        public void PlaySelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null) ZappitiController.Instance.PlaySelected(button);
        }

        public void DeleteSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null) ZappitiController.Instance.DeleteSelected(button);
        }

        public void DeletePersonalSoundtrackForSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
                ZappitiController.Instance.DeletePersonalSoundtrack(button);
        }

        /// <summary>
        /// SeenSelected, OnGoingSelected and UnseenSelected differ only in the SeenState handed to
        /// the same controller call.
        /// </summary>
        public void SeenSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null) ZappitiController.Instance.ChangeSeenState(button, SeenState.Seen);
        }

        public void OnGoingSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null) ZappitiController.Instance.ChangeSeenState(button, SeenState.Ongoing);
        }

        public void UnseenSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null) ZappitiController.Instance.ChangeSeenState(button, SeenState.Unseen);
        }

        /// <summary>
        /// Toggle callback: it receives the new value, closes the bar and applies that value to the
        /// selected item.
        /// </summary>
        public void AllowForChildrenValueChanged(bool isAllowed)
        { 

            Close();
            var button = Context.Source as Button;
            if (button != null) ZappitiController.Instance.UpdateAllowForChildrenValue(button, isAllowed);
        }

        /// <summary>
        /// Reads the flag straight from the source Button, and a source that is not a Button gives
        /// false.
        /// </summary>
        public bool IsAllowedForChildren()
        {
            var button = Context.Source as Button;
            return button != null && button.IsAllowedForChildren;
        }



        public void IsAnimatedBackgroundEnabledValueChanged(bool isAllowed)
        {
            Close();
            var button = Context.Source as Button;
            if (button != null) ZappitiController.Instance.UpdateIsAnimatedBackgroundEnabledValue(button, isAllowed);
        }

        public bool IsAnimatedBackgroundEnabled()
        {
            var button = Context.Source as Button;
            return button != null && button.IsAnimatedBackgroundEnabled;
        }

        /// <summary>
        /// One of the few actions that leaves the menu bar open, and it takes no item from Context.
        /// </summary>
        public void PutInCache()
        {
            ZappitiController.Instance.PutEverythingInCache();
        }

        public bool IsSeenOn()
        {
            // The key is the enum member name produced by ToString, the same string
            // SeenValueChanged passes to OnFilterChanged, so reads here and writes there meet on
            // one entry.
            return ZappitiController.Instance.Filters[SeenState.Seen.ToString()];
        }

        public bool IsUnSeenOn()
        {
            return ZappitiController.Instance.Filters[SeenState.Unseen.ToString()];
        }

        public bool IsOnGoingOn()
        {
            return ZappitiController.Instance.Filters[SeenState.Ongoing.ToString()];
        }


        /* ShowCall */

        public void ShowAbout()
        {
            Close();
            ZappitiController.Instance.ShowAbout();
        }

        public void ShowCollectionStat()
        {
            Close();
            ZappitiController.Instance.ShowCollectionStat();
        }

        public void ShowCacheManager()
        {
            Close();
            ZappitiController.Instance.ShowCacheManager();
        }

        public void ContactSupport()
        {
            Close();
            RootController.Instance.ContactSupport();
        }

        #region Group

        public void UpdateGroup()
        {
            Close();
            var button = Context.Source as Button;
            // Group edits go through the controller's GroupController rather than the controller
            // itself, with the same Button check as the item handlers.
            if (button != null) ZappitiController.Instance.GroupController.UpdateSelectedGroup(button);
        }

        public void DeletefromGroup()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null) ZappitiController.Instance.GroupController.DeleteSelectedFromGroup(button);
        }

        #endregion

        #region OfflineMode

        public void OfflineBackup()
        {
            Close();
            ZappitiController.Instance.ShowOfflineDialog();
        }

        #endregion

        #region PictureManager

        public void SetPictureFromSagaSelected()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
                ZappitiController.Instance.SetPictureFromSagaSelected(button);
        }

        public void SetThisAsGroupPicture()
        {
            Close();
            var button = Context.Source as Button;
            if (button != null)
                ZappitiController.Instance.SetThisButtonAsGroupPicture(button);
        }

        #endregion

        /* ZmcUpdate */


        public void UpdateZmc()
        {
            Close();

            // A fresh helper comes from the factory on each call. Its check coroutine is started
            // on the root controller with the current application's canvas, so its lifetime
            // follows the root controller, not this panel.
            UpdateHelper updateZftHelper = UpdateHelperFactory.Create();
            RootController.Instance.StartCoroutine(updateZftHelper.CheckUpdateCoroutine(
                RootController.Instance.CurrentApplication.Canvas, false));
        }

        public void EnableChildMode()
        {
            Close();
            ZappitiController.Instance.SwitchChildrenMode(true);
        }

        public void DisableChildMode()
        {
            Close();
            ZappitiController.Instance.SwitchChildrenMode(false);
        }

        public void ShowNasStats()
        {
            // Goes to the business singleton rather than a controller and does not close the menu
            // bar.
            ZappitiBusiness.Instance.ShowZappitiNasStats();
        }

        public void ShowRestrictMode()
        {
            Close();
            ZappitiController.Instance.ShowRestrictMode();
        }

        public void SearchCoroutine(string search = "")
        {
            // Forwards the search text unchanged and leaves the menu bar open.
            ZappitiController.Instance.SearchCoroutine(search);
        }

        public void SeenValueChanged(bool isOn)
        {
            // The null check makes this a no-op while the controller singleton does not exist;
            // only the three ValueChanged handlers guard against that.
            if (ZappitiController.Instance != null)
            {
                ZappitiController.Instance.OnFilterChanged(SeenState.Seen.ToString(), isOn);
            }
        }

        public void UnseenValueChanged(bool isOn)
        {
            if (ZappitiController.Instance != null)
            {
                ZappitiController.Instance.OnFilterChanged(SeenState.Unseen.ToString(), isOn);
            }
        }

        public void OngoingValueChanged(bool isOn)
        {
            if (ZappitiController.Instance != null)
            {
                ZappitiController.Instance.OnFilterChanged(SeenState.Ongoing.ToString(), isOn);
            }
        }

        #region Categories

        public void CreateCategory()
        {
            Close();
            ZappitiController.Instance.CreateCategory();
        }

        public void EditCategory()
        {
            Close();
            var button = Context.Source as Button;
            // There is no Button check here, so a non-Button source reaches EditCategory as null;
            // MoveCategory, EditCategoryLinks and DeleteFromNextModule do the same.
            ZappitiController.Instance.EditCategory(button);
        }

        public void MoveCategory()
        {
            Close();
            var button = Context.Source as Button;
            ZappitiController.Instance.MoveCategory(button);
        }

        public void DeleteCategory()
        {
            Close();
            var button = Context.Source as Button;
            // Only the Id of the Button is passed, and nothing is deleted when the source is not a
            // Button.
            if (button != null) ZappitiController.Instance.DeleteCategory(button.Id);
        }

        public void ResetCategories()
        {
            Close();
            ZappitiController.Instance.ResetCategories();
        }

        public void EditCategoryLinks()
        {
            Close();
            var button = Context.Source as Button;
            ZappitiController.Instance.EditCategoryLinks(button);
        }

        #endregion

        #region Module

        public void SelectShowcasedModule()
        {
            Close();
            // The module actions use the showcase menu singleton and do not read Context at all.
            ShowcaseMenuComponent.Instance.ShowListModulesCanBeInShowcase();
        }

        public void AddModule()
        {
            Close();
            ShowcaseMenuComponent.Instance.ShowDisabledModulesAvailable();
        }

        public void DisableModule()
        {
            Close();

            // The as cast yields null when the selected model is not a ModuleButton, and that null
            // is handed to DisableSelectedModule as is.
            var selected = ShowcaseMenuComponent.Instance.GetCurrentSelectedModel() as ModuleButton;


            ShowcaseMenuComponent.Instance.DisableSelectedModule(selected);
        }

        public void MoveModule()
        {
            Close();
            ShowcaseMenuComponent.Instance.StartMovingCurrentModule();
        }

        public void ResetModules()
        {
            Close();
            ShowcaseMenuComponent.Instance.ResetModules();
        }

        #endregion

        public void DeleteFromNextModule()
        {
            Close();
            var button = Context.Source as Button;
            ZappitiController.Instance.DeleteFromNextModule(button);
        }

        public void ShowSettings()
        {
            // Settings open before the menu bar closes, the same order as in SwapServer.
            ZappitiController.Instance.ShowSettings();
            Close();
        }

        #region Notifications

        public void ShowNotificationsCenter()
        {
            Close();
            ZappitiController.Instance.ShowNotificationsCenter();
        }

        #endregion

        #region SCAS

        public void ScasErorLoaderShow()
        {
            Close();
            ZappitiController.Instance.ScasErorLoaderShow();
        }

        #endregion
    }
}
