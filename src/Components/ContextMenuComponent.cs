using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.MenuBar;
using Renvetec.Api.Common;
using UnityEngine;
using UnityEngine.UI;
using Button = Renvetec.Api.Common.Button;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// Context menu view opened with the Options key. ButtonSource is what the menu was opened on:
    /// a Button, a selected showcase model, or the menu or showcase component itself. While it is
    /// open it is the menu bar that the items act on: it lists the visible items of every panel of
    /// the source's context, a toggle for a toggle item and a button for the others, and closing
    /// it destroys it.
    /// </summary>
    public class ContextMenuComponent : AbstractContextualBarComponent
    {
        public GameObject ButtonPrefab;
        public GameObject TogglePrefab;
        public GameObject Content;

        public object ButtonSource { get; set; }

        private void Start()
        {
            RootController.Instance.MenuBar = this;
            Context = MenuBarContexts.Get(GetContextType());
            Context.Source = ButtonSource;
            Open();
        }

        /// <summary>
        /// With a holder the menu shows that context instead; an open menu closes.
        /// </summary>
        public override void Toogle(MenuBarContextHolder ctxHolder = null, bool contextualOnly = false)
        {
            if (ctxHolder != null)
            {
                Context = MenuBarContexts.Get(ctxHolder.ContextType);
                if (contextualOnly)
                {
                    Context.Panels.RemoveAll(p => p == null || !p.IsContextualPanel);
                }

                Context.Source = ctxHolder.Source;
            }

            if (IsVisible)
            {
                OnClose();
            }
            else
            {
                Open();
            }
        }

        public override void Reset()
        {
            Content.ClearChilds();
        }

        public override void OnClose(bool forceClose = false)
        {
            IsVisible = false;
            Destroy(gameObject);
        }

        private void Open()
        {
            Reset();
            foreach (MenuBarPanelContext panel in Context.Panels)
            {
                foreach (MenuBarItem item in panel == null || panel.Items == null ? new MenuBarItem[0] : panel.Items)
                {
                    if (item.Label == null || (item.IsVisible != null && !item.IsVisible()))
                    {
                        continue;
                    }

                    AddItem(item);
                }
            }

            IsVisible = true;
        }

        /// <summary>
        /// A sort item shows the current sort, as its label is empty; the identification errors'
        /// item shows their count when there are some, as the menu bar's element does.
        /// </summary>
        private void AddItem(MenuBarItem item)
        {
            var label = item.ItemType == MenuBarItemTypes.SortButton ? ZappitiController.Instance.SortComponent.Popup.SelectedValue as string : item.Label;
            if (item.ItemType == MenuBarItemTypes.ScrapErrors && ZappitiController.Instance.MediaScasErrorCount > 0)
            {
                label = string.Format(LocalizationComponent.TranslateText("MainToScrap.Text"), ZappitiController.Instance.MediaScasErrorCount);
            }

            if (item.ItemType == MenuBarItemTypes.Toggle)
            {
                var toggle = GUIHelper.Instanciate(TogglePrefab, Content).GetComponent<Toggle>();
                toggle.isOn = item.IsOn();
                toggle.onValueChanged.AddListener(item.OnToggleValueChange);
                toggle.GetComponentInChildren<Text>().text = LocalizationComponent.TranslateText(label);
                return;
            }

            var button = GUIHelper.Instanciate(ButtonPrefab, Content).GetComponent<UnityEngine.UI.Button>();
            button.onClick.AddListener(() => item.OnClick());
            button.GetComponentInChildren<Text>().text = LocalizationComponent.TranslateText(label);
        }

        /// <summary>
        /// The context of the source: a showcase's own, or one after the button's type, on a page
        /// (synopsis) or in a menu, in a group's menu for a movie.
        /// </summary>
        private MenuBarContextsEnum GetContextType()
        {
            if (ButtonSource is ShowcaseMenuComponent || ButtonSource is ModuleButton)
            {
                return ShowcaseMenuComponent.Instance.CurrentMenuBarContext();
            }

            var button = ButtonSource as Button;
            if (button == null)
            {
                return MenuBarContextsEnum.MenuView;
            }

            bool synopsis = NavigationController.Instance.IsCurrentViewSyno();
            MenuComponent menu = ZappitiController.Instance.LastMenuComponent;
            switch (button.Type)
            {
                case ButtonType.Movie:
                    return synopsis ? MenuBarContextsEnum.MovieSynopsis
                        : menu != null && menu.Menu.Code == MenuCode.InGroup ? MenuBarContextsEnum.MovieButtonInGroup : MenuBarContextsEnum.MovieButton;
                case ButtonType.Episode:
                    return synopsis ? MenuBarContextsEnum.TVShowEpisodeSynopsis : MenuBarContextsEnum.TVShowEpisodeButton;
                case ButtonType.Custom:
                    return synopsis ? MenuBarContextsEnum.CustomSynopsis : MenuBarContextsEnum.CustomButton;
                case ButtonType.TvShow:
                    return MenuBarContextsEnum.TvShowButton;
                case ButtonType.TvSeason:
                    return MenuBarContextsEnum.TvShowSeasonButton;
                case ButtonType.MovieGroup:
                case ButtonType.CustomGroup:
                    return MenuBarContextsEnum.CustomGroupButton;
                case ButtonType.Category:
                    return MenuBarContextsEnum.CategoryButton;
                case ButtonType.Media:
                    return MenuBarContextsEnum.MediaButton;
                default:
                    return MenuBarContextsEnum.MenuButton;
            }
        }
    }
}
