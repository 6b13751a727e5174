/*
 * Builds the menu bar model (a MenuBarContext holding an ordered list of panels) for a given
 * MenuBarContextsEnum value. Get hands every request to the video builder. That builder walks a
 * fixed list of panel enums and calls a per-panel switch, which creates one MenuBarPanelContext
 * per panel with a title string, an icon resource path, a contextual flag and an item array. Each
 * item comes from GetItem, which turns an item enum name into an option class found by reflection
 * and lets that class build the MenuBarItem. Each panel sets HasFocusOnStart by comparing itself
 * with the panel returned by a focus function, so the starting focus is decided once per panel.
 * The class keeps no state of its own, but the video focus rule reads the global settings and the
 * showcase menu component on every call.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Business.MenuBarOptions;
using Assets.Scripts.Components;
using Assets.Scripts.Models.MenuBar;
using System;
using System.Collections.Generic;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business
{
    /// <summary>
    /// Static factory with no fields. Every call builds new context, panel and item objects, so
    /// callers can change what they get back without affecting later calls.
    /// </summary>
    public static class MenuBarContexts
    {

        /// <summary>
        /// Get the Menu Bar Context for this context type
        /// </summary>
        /// <param name="contextType"></param>
        /// <returns></returns>
        public static MenuBarContext Get(MenuBarContextsEnum contextType)
        {
            // Every context type goes to the video builder. contextType is not used to pick a
            // builder here; it is only passed on for the focus choice and for building each item.
            return GetMenuBarContextRenvetecVideo(contextType);
        }


        #region Private Method(s) -


        /// <summary>
        /// Get Menu Bar Context Renvetec Video
        /// </summary>
        /// <param name="contextType"></param>
        /// <returns></returns>
        private static MenuBarContext GetMenuBarContextRenvetecVideo(MenuBarContextsEnum contextType)
        {
            // A fresh context per call, so panels from earlier calls never build up in it.
            var context = new MenuBarContext();

            // Guards against a MenuBarContext whose constructor leaves Panels null, so the Add
            // calls below cannot throw a NullReferenceException.
            if (context.Panels == null)
            {
                context.Panels = new List<MenuBarPanelContext>();
            }

            // The order of this list is the order of context.Panels. Every value listed has a case
            // in GetMenuBarPanelContextRenvetecVideo. A value added here without a case would put
            // a null panel into the list, because that method returns null for it.
            List<MenuBarPanelEnum> panelsEnum = new() {
                    MenuBarPanelEnum.Collection,
                    MenuBarPanelEnum.Identify,
                    MenuBarPanelEnum.Playback,
                    MenuBarPanelEnum.Edit,
                    MenuBarPanelEnum.Group,
                    MenuBarPanelEnum.Modules,
                    MenuBarPanelEnum.State,
                    MenuBarPanelEnum.Filters,
                    MenuBarPanelEnum.Information,
                    MenuBarPanelEnum.Various
                };

            // Create the Item in the Crossbar
            foreach (MenuBarPanelEnum panelEnumItem in panelsEnum)
            {
                // The panel builder runs once per listed panel, and each run calls
                // GetPanelFocusForThisContext again. The focus rule is therefore evaluated ten
                // times per build, and only the panel equal to its result gets HasFocusOnStart
                // set.
                context.Panels.Add(GetMenuBarPanelContextRenvetecVideo(contextType, panelEnumItem));
            }

            // The returned context always holds ten panels, one per entry of panelsEnum, in list
            // order.
            return context;
        }


        /// <summary>
        /// Get Menu Bar Context Renvetec Explorer
        /// </summary>
        /// <param name="contextType"></param>
        /// <returns></returns>
        private static MenuBarContext GetMenuBarContextRenvetecExplorer(MenuBarContextsEnum contextType)
        {
            // Same pattern as the video builder, but over MenuBarPanelExplorerEnum values. The
            // contextType argument still flows into item creation and focus selection.
            var context = new MenuBarContext();

            // Same null guard as the video builder, needed only if MenuBarContext does not create
            // Panels itself.
            if (context.Panels == null)
            {
                context.Panels = new List<MenuBarPanelContext>();
            }

            // Explorer panel order. Every value here has a case in
            // GetMenuBarPanelContextRenvetecExplorer. FileOperation must stay in the list, since
            // it is the only panel that gets focus on start.
            List<MenuBarPanelExplorerEnum> panelsEnum = new() {
                    MenuBarPanelExplorerEnum.Network,
                    MenuBarPanelExplorerEnum.FileOperation,
                    MenuBarPanelExplorerEnum.Selection,
                    MenuBarPanelExplorerEnum.VideoSettings,
                    MenuBarPanelExplorerEnum.MusicSettings,
                    MenuBarPanelExplorerEnum.SlideshowSettings,
                    MenuBarPanelExplorerEnum.Settings,
                    MenuBarPanelExplorerEnum.Help,
                    MenuBarPanelExplorerEnum.RenvetecNAS
                };

            // One panel is built per listed explorer value, so the result holds nine panels in
            // list order.
            foreach (MenuBarPanelExplorerEnum panelEnumItem in panelsEnum)
            {
                // Each call asks GetPanelFocusForThisExplorerContext for the focused panel. Only
                // the panel that equals its result gets HasFocusOnStart set.
                context.Panels.Add(GetMenuBarPanelContextRenvetecExplorer(contextType, panelEnumItem));
            }

            // The explorer context is returned without any check of the panels, so a null from the
            // panel switch would be stored as is.
            return context;
        }
        #endregion

        #region Public Methods(s) -


        /// <summary>
        /// Get Menu Bar Panel Context Renvetec Video (Items for each panel)
        /// </summary>
        /// <param name="context"></param>
        /// <param name="panel"></param>
        /// <returns></returns>
        private static MenuBarPanelContext GetMenuBarPanelContextRenvetecVideo(MenuBarContextsEnum context, MenuBarPanelEnum panel)
        {
            // Each case returns a new panel with a new item array. GetItem is called once per
            // entry, so the option classes are created again every time a panel is built. The
            // order of entries in each Items array is the order the items appear in the panel.
            switch (panel)
            {
                // Collection is the fallback focus panel. Any context value not matched by a named
                // case in GetPanelFocusForThisContext lands here, unless the showcase rule applies
                // first.
                case MenuBarPanelEnum.Collection:

                    // HasFocusOnStart is true here when the focus rule returns Collection. For
                    // example, a context such as MainMenuModules does not qualify because it maps
                    // to Modules instead.
                    return new MenuBarPanelContext
                    {
                        Title = "CrossBar.Collection",

                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,

                        IconResources = "ContextualViews/icons/PanelCrossBar/video",

                        Items = new MenuBarItem[] {                            
                            GetItem(context, MenuBarItemsEnum.Settings),
                            GetItem(context, MenuBarItemsEnum.Disconnect),
                            GetItem(context, MenuBarItemsEnum.SwitchCollection),
                            GetItem(context, MenuBarItemsEnum.OfflineBackup),                            
                            GetItem(context, MenuBarItemsEnum.RestrictMode),                            
                            GetItem(context, MenuBarItemsEnum.EnableChildMode),                            
                            GetItem(context, MenuBarItemsEnum.DisableChildMode),                          
                        }
                    };

                // Identify never gets focus on start, because GetPanelFocusForThisContext only
                // ever returns Collection, Group, Playback or Modules.
                case MenuBarPanelEnum.Identify:

                    // The focus comparison is still written out, so this panel would take focus if
                    // the focus rule were changed to return Identify.
                    return new MenuBarPanelContext
                    {
                        Title = "CrossBar.Identify",

                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,

                        IconResources = "ContextualViews/icons/PanelCrossBar/identify",

                        Items = new MenuBarItem[] {
                            GetItem(context, MenuBarItemsEnum.Identify),                            
                            GetItem(context, MenuBarItemsEnum.ScrapErrors),                            
                            GetItem(context, MenuBarItemsEnum.Rescrap),                            
                            GetItem(context, MenuBarItemsEnum.ForceMediainfo),
                            GetItem(context, MenuBarItemsEnum.RescrapToEmpty),
                            GetItem(context, MenuBarItemsEnum.CurrentTasks)                                                    
                        }
                    };

                // Playback is the focus target for the eleven media-style contexts listed in
                // GetPanelFocusForThisContext, such as MovieButton, TvShowButton and
                // CustomSynopsis.
                case MenuBarPanelEnum.Playback:

                    // For a MovieButton context the focus rule returns Playback, so this panel's
                    // HasFocusOnStart is true and every other video panel's is false. That holds
                    // unless the showcase rule overrides it with Modules.
                    return new MenuBarPanelContext
                    {
                        Title = "CrossBar.PlayBack",

                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,

                        IconResources = "ContextualViews/icons/PanelCrossBar/play",

                        Items = new MenuBarItem[] {
                            GetItem(context, MenuBarItemsEnum.PlayMedia),
                            GetItem(context, MenuBarItemsEnum.LaunchTrailerSelected),
                            GetItem(context, MenuBarItemsEnum.ShowYoutubeBonus),
                            GetItem(context, MenuBarItemsEnum.DownloadSubtitles)
                        }
                    };

                // Edit never gets focus on start, because the focus rule never returns Edit.
                case MenuBarPanelEnum.Edit:

                    // This is the largest video panel, with eleven items, and each item is built
                    // through GetItem with the same context value.
                    return new MenuBarPanelContext
                    {
                        Title = "CrossBar.Edit",

                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,

                        IconResources = "ContextualViews/icons/PanelCrossBar/edit",

                        Items = new MenuBarItem[] {
                            GetItem(context, MenuBarItemsEnum.DeletePersonalSoundtrack),
                            GetItem(context, MenuBarItemsEnum.EditMedia),
                            GetItem(context, MenuBarItemsEnum.SetPicture),
                            GetItem(context, MenuBarItemsEnum.DeleteMedia),
                            GetItem(context, MenuBarItemsEnum.EditCategoryLinks),
                            GetItem(context, MenuBarItemsEnum.CreateCategory),
                            GetItem(context, MenuBarItemsEnum.EditCategory),
                            GetItem(context, MenuBarItemsEnum.DeleteCategory),
                            GetItem(context, MenuBarItemsEnum.MoveCategory),
                            GetItem(context, MenuBarItemsEnum.ResetCategories),
                            GetItem(context, MenuBarItemsEnum.ToggleIsAnimatedBackgroundEnabled)                         
                        }
                    };

                // Group receives focus only for the CustomGroupButton context, and only when the
                // showcase module rule does not take priority.
                case MenuBarPanelEnum.Group:

                    // A failed lookup in GetItem gives an empty MenuBarItem rather than null, so
                    // all six slots of this array are always filled.
                    return new MenuBarPanelContext
                    {
                        Title = "CrossBar.Group",

                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,

                        IconResources = "ContextualViews/icons/PanelCrossBar/groups",

                        Items = new MenuBarItem[] {
                            GetItem(context, MenuBarItemsEnum.SetPictureFromSaga),
                            GetItem(context, MenuBarItemsEnum.SetThisAsGroupPicture),
                            GetItem(context, MenuBarItemsEnum.GroupItem),
                            GetItem(context, MenuBarItemsEnum.DeleteFromGroup),
                            GetItem(context, MenuBarItemsEnum.UpdateGroup),                            
                            GetItem(context, MenuBarItemsEnum.DeleteGroup),
                        }
                    };

                // Modules gets focus in two ways: the showcase main menu variation with the
                // showcase component focused on a module, or the MainMenuModules context.
                case MenuBarPanelEnum.Modules:

                    // The showcase check runs before the context switch. With the showcase
                    // variation active and a module focused, this panel gets focus even for a
                    // context like MovieButton.
                    return new MenuBarPanelContext
                    {
                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,

                        Title = "CrossBar.Modules",

                        IconResources = "ContextualViews/icons/PanelCrossBar/modules",

                        Items = new MenuBarItem[] {                            
                            GetItem(context, MenuBarItemsEnum.DisableModule),                            
                            GetItem(context, MenuBarItemsEnum.MoveModule),                            
                            GetItem(context, MenuBarItemsEnum.SelectShowcasedModule),                            
                            GetItem(context, MenuBarItemsEnum.AddModule),                            
                            GetItem(context, MenuBarItemsEnum.ResetModules),
                            GetItem(context, MenuBarItemsEnum.DeleteFromNextModule)
                        }
                    };
                // State is the only video panel built with IsContextualPanel set to true. All
                // other video cases leave that property at its default.
                case MenuBarPanelEnum.State:

                    // State never gets focus on start, because the focus rule never returns State.
                    return new MenuBarPanelContext
                    {
                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,

                        IsContextualPanel = true,

                        Title = "CrossBar.SeenStates",

                        IconResources = "ContextualViews/icons/PanelCrossBar/tags",

                        Items = new MenuBarItem[] {
                            GetItem(context, MenuBarItemsEnum.SeenButton),
                            GetItem(context, MenuBarItemsEnum.OngoingButton),
                            GetItem(context, MenuBarItemsEnum.UnseenButton),
                            GetItem(context, MenuBarItemsEnum.AllowForChildren)
                        }
                    };
                // Filters never gets focus on start. Its four items are built the same way as in
                // the other panels.
                case MenuBarPanelEnum.Filters:

                    // The item order is Sort first, then the three filter items.
                    return new MenuBarPanelContext
                    {
                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,

                        IconResources = "ContextualViews/icons/PanelCrossBar/filters",

                        Title = "CrossBar.Filters",

                        Items = new MenuBarItem[] {
                            GetItem(context, MenuBarItemsEnum.Sort),                            
                            GetItem(context, MenuBarItemsEnum.SeenFilter),
                            GetItem(context, MenuBarItemsEnum.OngoingFilter),
                            GetItem(context, MenuBarItemsEnum.UnseenFilter)
                        }
                    };

                // Information never gets focus on start, because the focus rule has no path that
                // returns it.
                case MenuBarPanelEnum.Information:

                    // This panel has eight items. Several option classes used here also appear in
                    // explorer panels, and each occurrence creates its own instance through
                    // GetItem.
                    return new MenuBarPanelContext
                    {
                        Title = "CrossBar.Info",

                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,

                        IconResources = "ContextualViews/icons/PanelCrossBar/info",

                        Items = new MenuBarItem[] {
                            GetItem(context, MenuBarItemsEnum.UpdateZmc),                            
                            GetItem(context, MenuBarItemsEnum.About),                            
                            GetItem(context, MenuBarItemsEnum.CollectionStat),                            
                            GetItem(context, MenuBarItemsEnum.CacheManager),                            
                            GetItem(context, MenuBarItemsEnum.RenvetecNasStats),                            
                            GetItem(context, MenuBarItemsEnum.ContactSupport),                            
                            GetItem(context, MenuBarItemsEnum.NotificationsCenter),                            
                            GetItem(context, MenuBarItemsEnum.RemoteHelper)
                        }
                    };

                // Various is the last entry in panelsEnum and never gets focus on start.
                case MenuBarPanelEnum.Various:

                    // Its five items follow the same rule: a missing option class gives an empty
                    // MenuBarItem in its slot.
                    return new MenuBarPanelContext
                    {
                        Title = "CrossBar.Various",

                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,

                        IconResources = "ContextualViews/icons/PanelCrossBar/various",

                        Items = new MenuBarItem[] {
                            GetItem(context, MenuBarItemsEnum.Search),
                            GetItem(context, MenuBarItemsEnum.BlindTestPicture),
                            GetItem(context, MenuBarItemsEnum.OverscanConfigurator),
                            GetItem(context, MenuBarItemsEnum.MireVideo),
                            GetItem(context, MenuBarItemsEnum.RenvetecMarket)
                        }
                    };
            }
            // Reached only for a MenuBarPanelEnum value without a case above. The video builder
            // adds the null to Panels without checking it.
            return null;
        }

        /// <summary>
        /// Get Menu Bar Panel Context Renvetec Explorer (Items for each panel)
        /// </summary>
        /// <param name="context"></param>
        /// <param name="panel"></param>
        /// <returns></returns>
        private static MenuBarPanelContext GetMenuBarPanelContextRenvetecExplorer(MenuBarContextsEnum context, MenuBarPanelExplorerEnum panel)
        {
            // Explorer panel switch. It follows the same pattern as the video one but decides
            // focus with GetPanelFocusForThisExplorerContext.
            switch (panel)
            {
                // Network is one of three explorer panels built as contextual, together with
                // Settings and Help.
                case MenuBarPanelExplorerEnum.Network:

                    // HasFocusOnStart is always false here, because the explorer focus rule
                    // returns FileOperation for every context.
                    return new MenuBarPanelContext
                    {
                        IconResources = "ContextualViews/icons/PanelCrossBar/network",

                        Title = "CrossBar.Network",

                        HasFocusOnStart = GetPanelFocusForThisExplorerContext(context) == panel,

                        IsContextualPanel = true,

                        Items = new MenuBarItem[] {                            
                            GetItem(context, MenuBarItemsEnum.RemoveManualDevice),                            
                            GetItem(context, MenuBarItemsEnum.NewCredentials),
                        }
                    };

                // FileOperation is the single explorer panel whose HasFocusOnStart comes out true.
                case MenuBarPanelExplorerEnum.FileOperation:

                    // This panel shares the CurrentTasks option with the video Identify panel.
                    // Each gets its own MenuBarItem from a separate GetItem call.
                    return new MenuBarPanelContext
                    {
                        IconResources = "ContextualViews/icons/PanelCrossBar/file",

                        Title = "CrossBar.FileOperation",

                        HasFocusOnStart = GetPanelFocusForThisExplorerContext(context) == panel,

                        Items = new MenuBarItem[] {
                            GetItem(context, MenuBarItemsEnum.CopyFile),                            
                            GetItem(context, MenuBarItemsEnum.CutFile),                            
                            GetItem(context, MenuBarItemsEnum.PasteFile),                            
                            GetItem(context, MenuBarItemsEnum.RenameFile),                            
                            GetItem(context, MenuBarItemsEnum.DeleteFile),                            
                            GetItem(context, MenuBarItemsEnum.CreateNewFolder),                            
                            GetItem(context, MenuBarItemsEnum.CurrentTasks)
                        }
                    };

                // Selection has no IsContextualPanel setting, so it keeps the property's default.
                case MenuBarPanelExplorerEnum.Selection:
                    // Its four items are select and unselect actions for single files and for all
                    // files.
                    return new MenuBarPanelContext
                    {
                        IconResources = "ContextualViews/icons/PanelCrossBar/select",

                        Title = "CrossBar.Selection",

                        HasFocusOnStart = GetPanelFocusForThisExplorerContext(context) == panel,

                        Items = new MenuBarItem[] {                            
                            GetItem(context, MenuBarItemsEnum.SelectFile),
                            GetItem(context, MenuBarItemsEnum.UnSelectFile),
                            GetItem(context, MenuBarItemsEnum.SelectAll),
                            GetItem(context, MenuBarItemsEnum.UnSelectAll),                                                        
                        }
                    };

                // VideoSettings reuses the video icon path that the video Collection panel also
                // uses.
                case MenuBarPanelExplorerEnum.VideoSettings:

                    // HasFocusOnStart is false for every context, because the explorer focus rule
                    // is fixed.
                    return new MenuBarPanelContext
                    {
                        IconResources = "ContextualViews/icons/PanelCrossBar/video",

                        Title = "CrossBar.VideoSettings",

                        HasFocusOnStart = GetPanelFocusForThisExplorerContext(context) == panel,

                        Items = new MenuBarItem[] {
                            GetItem(context, MenuBarItemsEnum.PlayAllVideo),                            
                            GetItem(context, MenuBarItemsEnum.VideoPlaylist),                            
                            GetItem(context, MenuBarItemsEnum.RepeatModeVideo),                            
                            GetItem(context, MenuBarItemsEnum.ToggleAutoUseFourCC)
                        }
                    };

                // MusicSettings has the same layout as VideoSettings: a play-all item, a playlist
                // item, a repeat mode item and a toggle item.
                case MenuBarPanelExplorerEnum.MusicSettings:

                    // Each item is built with the caller's context value, so an option class can
                    // change its item by context even inside the explorer set.
                    return new MenuBarPanelContext
                    {
                        IconResources = "ContextualViews/icons/PanelCrossBar/music",

                        Title = "CrossBar.MusicSettings",

                        HasFocusOnStart = GetPanelFocusForThisExplorerContext(context) == panel,

                        Items = new MenuBarItem[] {
                            GetItem(context, MenuBarItemsEnum.PlayAllMusic),                            
                            GetItem(context, MenuBarItemsEnum.MusicPlaylist),                            
                            GetItem(context, MenuBarItemsEnum.RepeatModeMusic),                            
                            GetItem(context, MenuBarItemsEnum.ToggleShuffleMusicMode)
                        }
                    };

                // SlideshowSettings has five items and is not marked contextual.
                case MenuBarPanelExplorerEnum.SlideshowSettings:

                    // An empty MenuBarItem fills any slot whose option class cannot be found or
                    // created.
                    return new MenuBarPanelContext
                    {
                        IconResources = "ContextualViews/icons/PanelCrossBar/slideshow",

                        Title = "CrossBar.SlideshowSettings",

                        HasFocusOnStart = GetPanelFocusForThisExplorerContext(context) == panel,

                        Items = new MenuBarItem[] {
                            GetItem(context, MenuBarItemsEnum.LaunchDiaporama),                            
                            GetItem(context, MenuBarItemsEnum.SlideshowTransition),                            
                            GetItem(context, MenuBarItemsEnum.ToggleShuffleSlideshowMode),                            
                            GetItem(context, MenuBarItemsEnum.RepeatModeSlideshow),                            
                            GetItem(context, MenuBarItemsEnum.SlideshowSpeed)
                        }
                    };

                // Settings is marked contextual, like Network and Help.
                case MenuBarPanelExplorerEnum.Settings:

                    // It shares its first item's option with the video Information panel, through
                    // a separate GetItem call.
                    return new MenuBarPanelContext
                    {
                        IconResources = "ContextualViews/icons/PanelCrossBar/settings2",

                        Title = "CrossBar.Settings",

                        HasFocusOnStart = GetPanelFocusForThisExplorerContext(context) == panel,

                        IsContextualPanel = true,

                        Items = new MenuBarItem[] {
                            GetItem(context, MenuBarItemsEnum.UpdateZmc),                            
                            GetItem(context, MenuBarItemsEnum.ChooseUpdateSource),                            
                            GetItem(context, MenuBarItemsEnum.ChangeLanguage),                            
                            GetItem(context, MenuBarItemsEnum.ExplorerTheme),                            
                            GetItem(context, MenuBarItemsEnum.BluRayMenuBehaviour)
                        }
                    };

                // Help is marked contextual. It shares its RemoteHelper and ContactSupport options
                // with the video Information panel.
                case MenuBarPanelExplorerEnum.Help:

                    // HasFocusOnStart is always false here, because only FileOperation matches the
                    // fixed explorer focus.
                    return new MenuBarPanelContext
                    {
                        IconResources = "ContextualViews/icons/PanelCrossBar/support2",

                        Title = "CrossBar.Help",

                        HasFocusOnStart = GetPanelFocusForThisExplorerContext(context) == panel,

                        IsContextualPanel = true,

                        Items = new MenuBarItem[] {
                            GetItem(context, MenuBarItemsEnum.RemoteHelper),                            
                            GetItem(context, MenuBarItemsEnum.ContactSupport),                            
                            GetItem(context, MenuBarItemsEnum.ClearLogs),                            
                            GetItem(context, MenuBarItemsEnum.SaveLogs)
                        }
                    };

                // The last explorer panel in list order. It is not marked contextual.
                case MenuBarPanelExplorerEnum.RenvetecNAS:
                    // It shares its first item option with the video Information panel. The other
                    // three items are codec entries.
                    return new MenuBarPanelContext
                    {
                        IconResources = "ContextualViews/icons/PanelCrossBar/renvetec-nas",

                        Title = "CrossBar.RenvetecNas",

                        HasFocusOnStart = GetPanelFocusForThisExplorerContext(context) == panel,

                        Items = new MenuBarItem[] {                            
                            GetItem(context, MenuBarItemsEnum.RenvetecNasStats),                            
                            GetItem(context, MenuBarItemsEnum.CodecFLAC),                               
                            GetItem(context, MenuBarItemsEnum.CodecMP3),                               
                            GetItem(context, MenuBarItemsEnum.CodecALAC)
                        }
                    };
            }
            // Reached only for an explorer panel value without a case. The explorer builder stores
            // the null without checking it.
            return null;
        }

        /// <summary>
        /// Get Menu Bar Item
        /// </summary>
        /// <param name="context"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public static MenuBarItem GetItem(MenuBarContextsEnum context, MenuBarItemsEnum option)
        {
            // Builds an assembly-qualified type name from the enum name. For example,
            // MenuBarItemsEnum.CopyFile becomes
            // "Assets.Scripts.Business.MenuBarOptions.CopyFileOption, Assembly-CSharp". Renaming
            // an enum member or its option class therefore breaks the link without any compile
            // error. This overload of Type.GetType returns null instead of throwing when the name
            // does not resolve.
            var type = Type.GetType(
                "Assets.Scripts.Business.MenuBarOptions." + option.ToString() + "Option, Assembly-CSharp");

            // A missing option class gives an empty MenuBarItem, so the panel keeps a non-null
            // entry in that slot.
            if (type == null)
            {
                return new MenuBarItem();
            }

            // Activator.CreateInstance needs a public parameterless constructor and throws if
            // there is none. A type that exists but does not implement IMenuBarOption fails the
            // pattern match and falls back to an empty item.
            if (!(Activator.CreateInstance(type) is IMenuBarOption optionData))
            {
                return new MenuBarItem();
            }

            // Both the context and the item enum are passed on, so a single option class receives
            // the same key that selected it.
            var item = optionData.GetMenuBarItem(context, option);
            // A null from the option class is replaced below with an empty item. GetItem therefore
            // never returns null, though it can still throw from CreateInstance or from the option
            // itself.
            if (item != null)
            {
                return item;
            }
            return new MenuBarItem();
        }

        /// <summary>
        /// Get Crossbar Panel focus for this Context
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static MenuBarPanelEnum GetPanelFocusForThisContext(MenuBarContextsEnum context)
        {
            // The showcase rule is checked before the context switch and overrides it. The setting
            // is stored as a string, so it is compared against the enum name. Because &&
            // short-circuits, ShowcaseMenuComponent.Instance is only read when the showcase
            // variation is active.
            if (ZappitiBusiness.Instance.Settings.MainMenuVariation == MainMenuVariation.Showcase.ToString()
                && ShowcaseMenuComponent.Instance.IsFocusOnModule())
            {
                // With the showcase variation active and a module focused, every video context
                // gets Modules, including for example MovieButton and CustomGroupButton.
                return MenuBarPanelEnum.Modules;
            }

            // Maps the context to the focus panel. Every value it can return is present in the
            // video panelsEnum list, so exactly one video panel gets HasFocusOnStart.
            switch (context)
            {
                // CustomGroupButton is the only context that focuses the Group panel.
                case MenuBarContextsEnum.CustomGroupButton:
                    return MenuBarPanelEnum.Group;

                // These eleven contexts all fall through to Playback.
                case MenuBarContextsEnum.MediaButton:
                case MenuBarContextsEnum.TvShowButton:
                case MenuBarContextsEnum.TVShowEpisodeButton:
                case MenuBarContextsEnum.TVShowEpisodeSynopsis:
                case MenuBarContextsEnum.TvShowSeasonButton:
                case MenuBarContextsEnum.MovieSynopsis:
                case MenuBarContextsEnum.MovieButtonInGroup:
                case MenuBarContextsEnum.MovieButton:
                case MenuBarContextsEnum.BonusVideoButton:
                case MenuBarContextsEnum.CustomButton:
                case MenuBarContextsEnum.CustomSynopsis:
                    return MenuBarPanelEnum.Playback;

                // MainMenuModules focuses Modules even when the showcase rule above did not apply.
                case MenuBarContextsEnum.MainMenuModules:
                    return MenuBarPanelEnum.Modules;

                // Every other context value, including any added to the enum later, focuses
                // Collection.
                default:
                    return MenuBarPanelEnum.Collection;
            }

        }

        /// <summary>
        /// Get Crossbar Panel focus for this Explorer Context
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static MenuBarPanelExplorerEnum GetPanelFocusForThisExplorerContext(MenuBarContextsEnum context)
        {
            // The context is ignored, so every explorer context focuses FileOperation.
            return MenuBarPanelExplorerEnum.FileOperation;
        }
        #endregion
    }
}
