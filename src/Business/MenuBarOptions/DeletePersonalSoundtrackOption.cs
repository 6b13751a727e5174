/*
 * Builds the button that deletes the personal soundtrack attached to the selected button.
 * Visibility rests on the live menu-bar context: the source must be a Button, the app online and
 * not in ReadOnly mode, and the button must carry a non-empty PersonalSoundtrackId. The context
 * argument plays no part in the check.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class DeletePersonalSoundtrackOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.DeletePersonalSoundtrack",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-delete-96x96",
                OnClick = RootController.Instance.MenuBar.DeletePersonalSoundtrackForSelected,
                IsVisible = IsVisible(context, type)
            };
        }

        public System.Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                // Context.Source is re-read on every evaluation, so the answer follows whatever
                // element opened the menu bar.
                if (RootController.Instance.MenuBar.Context.Source is Button)
                {
                    // The offline and mode checks sit inside the Button branch; a non-Button
                    // source returns false without consulting them.
                    if (ZappitiBusiness.Instance.Configuration.IsOffline)
                        return false;

                    RenvetecBehaviourModeEnum behaviourMode = ZappitiBusiness.Instance.CurrentBehaviour;
                    if (behaviourMode == RenvetecBehaviourModeEnum.ReadOnly)
                        return false;

                    // The preceding is-check guarantees this cast is non-null as long as Source
                    // has not changed in between.
                    var button = RootController.Instance.MenuBar.Context.Source as Button;
                    // Both null and "" count as no soundtrack.
                    if (!string.IsNullOrEmpty(button.PersonalSoundtrackId))
                    {
                        return true;
                    }

                    return false;
                }

                return false;
            };
        }
    }
}
