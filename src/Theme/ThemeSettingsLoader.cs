/*
 * Turns a theme-and-variant string such as "Default_2x6" into a ThemeSettings object, with one
 * MenuSettings entry per menu code found in the layout JSON files under Resources/Layout.
 * BuildThemeSettings first validates the string against the available themes and their variations;
 * if it fails, the saved configuration is reset to "Default_2x6". It then splits the string into
 * theme, variant and layout kind (scroll, 2:35 or page). For each layout file it picks the best
 * matching layout definition and builds settings for each menu code in the file name. Individual
 * property values are parsed from underscore-separated strings, and built-in defaults apply when a
 * property is absent.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Settings;
using Assets.Scripts.Framework;
using Assets.Scripts.Models;
using JsonFx.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Renvetec.Api.Common;

namespace Assets.Scripts.Theme
{
    /// <summary>
    /// Stateless helper: every member is static and the only persistent side effect is the
    /// configuration reset in FallbackThemeAndVariant.
    /// </summary>
    class ThemeSettingsLoader
    {
        /// <summary>
        /// Builds the full settings for one theme. Parsing examples: "Scroll_Foo_Bar" gives theme
        /// "Foo" and variant "Bar" with scroll layouts. "Foo_Bar_2-35" gives theme "Foo" and
        /// variant "Bar" with 2:35 layouts. "Foo_Bar" gives theme "Foo" and variant "Bar" with page
        /// layouts. Per-menu errors are logged and that menu is skipped. An exception thrown while
        /// reading a layout file or choosing its layout is not caught here.
        /// </summary>
        public static ThemeSettings BuildThemeSettings(string themeAndVariant)
        {
            // Validation runs before splitting, so the rest of the method can rely on a known
            // theme name being present; an invalid input is replaced by "Default_2x6".
            themeAndVariant = ValidateThemeAndVariant(themeAndVariant);

            var splittedThemeVariant = themeAndVariant.Split('_');
            // The first segment is compared case-insensitively, so "scroll_..." and "Scroll_..."
            // both select scroll layouts.
            var isScroll = splittedThemeVariant.First().ToLowerInvariant() == "scroll";

            var theme = splittedThemeVariant.First();
            var variant = string.Empty;
            var is235 = false;

            if (isScroll)
            {
                // Scroll strings carry the theme in the second segment. For a two-part string like
                // "Scroll_Foo", theme and variant are both "Foo".
                theme = splittedThemeVariant[1];
                variant = splittedThemeVariant.Last();
            }
            else
            {
                // The 2:35 marker is only looked for in non-scroll strings, and only as the last
                // segment.
                is235 = splittedThemeVariant.Last().ToLowerInvariant() == "2-35";

                if (is235)
                {
                    // With the 2-35 suffix the variant is the middle segment. For "Foo_2-35" it
                    // would be "2-35" itself, which then only matches through the "Any" fallback
                    // in GetBestLayout.
                    variant = splittedThemeVariant[1];
                }
                else
                {
                    variant = splittedThemeVariant.Last();
                }
            }

            // One definition loader per call, shared by every menu so backgrounds for all menu
            // codes come from the same theme.
            var themeHelper = new ThemeDefinitionLoader(theme);

            var themeSettings = new ThemeSettings();
            themeSettings.AssetsPackageName = theme;

            List<MenuSettings> menuSettingsList = new List<MenuSettings>();

            // Loads every TextAsset under the Layout resources folder. Each file holds a JSON
            // LayoutFile whose Layout list contains candidate definitions distinguished by Name
            // and Type.
            var allLayoutsFiles = UnityEngine.Resources.LoadAll<UnityEngine.TextAsset>("Layout/");
            foreach (var layoutFile in allLayoutsFiles)
            {
                var json = layoutFile.text;
                var layoutFileObject = JsonReader.Deserialize<LayoutFile>(json);

                // The layout is chosen once per file and then reused for every menu code named in
                // that file.
                var currentLayout = GetBestLayout(isScroll, variant, is235, layoutFileObject);

                // A file name like "A-B" yields two menu codes that share the same layout. Each
                // segment must parse as a MenuCode member name; any other name throws and is
                // logged below.
                foreach (var layoutFileMenuCode in layoutFile.name.Split('-'))
                {
                    try
                    {
                        var menuCode = (MenuCode)Enum.Parse(typeof(MenuCode), layoutFileMenuCode);
                        var menuSettings = GenerateMenuSettingFromLayoutFile(menuCode, currentLayout, themeHelper);

                        // If two files name the same menu code, the first one processed keeps it.
                        // The later one throws here and is only logged.
                        if (menuSettingsList.Any(k => k.MenuCode == menuSettings.MenuCode))
                        {
                            throw new Exception("Un menusettings avec ce menu code existe déjà.");
                        }

                        menuSettingsList.Add(menuSettings);
                    }
                    catch (Exception ex)
                    {
                        // This catch also covers a null layout from GetBestLayout: reading its
                        // Name inside GenerateMenuSettingFromLayoutFile throws, so that menu code
                        // is logged and skipped.
                        UnityEngine.Debug.LogError($"Une erreur est survenue pour le traitement de {layoutFileMenuCode} (depuis {layoutFile.name}) => {ex.Message}");
                        continue;
                    }
                }
            }

            themeSettings.MenuSettings = menuSettingsList.ToArray();
            // The synopsis sizes are fixed and do not depend on the theme or the variant. Movies
            // use a 480x720 poster and TV episodes a 410x235 one, both on a 1920x1080 background.
            themeSettings.MovieSynopsisSettings = new SynopsisSettings
            {
                BackgroundWidth = 1920,
                BackgroundHeight = 1080,
                PosterWidth = 480,
                PosterHeight = 720
            };
            themeSettings.TVEpisodeSynopsisSettings = new SynopsisSettings
            {
                BackgroundWidth = 1920,
                BackgroundHeight = 1080,
                PosterWidth = 410,
                PosterHeight = 235
            };
            return themeSettings;
        }

        /// <summary>
        /// Returns the input unchanged only when it contains a known theme key and exactly equals
        /// one of that theme's formatted variations. Otherwise it returns the fallback, which also
        /// rewrites the saved configuration.
        /// </summary>
        private static string ValidateThemeAndVariant(string themeAndVariantToCheck)
        {
            var allThemesAndVariants = NeoOptionsView.GetAvailableThemes();
            var allThemes = allThemesAndVariants.Select(k => k.Key).ToArray();

            // This is a substring test: the first theme key contained anywhere in the input wins.
            // A key that is a prefix or part of another key can therefore match first, depending
            // on the order GetAvailableThemes returns.
            var currentTheme = allThemes.Where(k => themeAndVariantToCheck.Contains(k)).FirstOrDefault();

            if (string.IsNullOrWhiteSpace(currentTheme))
            {
                return FallbackThemeAndVariant();
            }

            // Each variation is a format string with the theme name as argument {0}; a pattern
            // like "{0}_2x6" becomes "Foo_2x6" for theme "Foo". The input must equal one of these
            // exactly, case included.
            var allThemeVariants = ZappitiBusiness.Instance.GetAllThemeVariations()
                                               .Select(k => string.Format(k, currentTheme))
                                               .ToArray();

            if (!allThemeVariants.Contains(themeAndVariantToCheck))
            {
                return FallbackThemeAndVariant();
            }

            return themeAndVariantToCheck;
        }

        /// <summary>
        /// Has a side effect as well as a return value: it overwrites the theme and theme variation
        /// in the settings and saves the configuration. An invalid choice is therefore persisted as
        /// the default one.
        /// </summary>
        private static string FallbackThemeAndVariant()
        {
            ZappitiBusiness.Instance.Settings.Theme = "Default";
            ZappitiBusiness.Instance.Configuration.ThemeVariation = "Default_2x6";
            ZappitiBusiness.Instance.SaveConfiguration();

            return "Default_2x6";
        }

        /// <summary>
        /// Search order: the exact match for the layout kind, then that kind's "Any" entry, then
        /// any entry named "Any" whatever its type. A scroll match is by Name
        /// "Scroll-&lt;variant&gt;" with no type check, while the other kinds match Name plus Type.
        /// The result can still be null if nothing matches.
        /// </summary>
        private static LayoutDefinition GetBestLayout(bool isScroll, string variant, bool is235, LayoutFile layoutFile)
        {
            LayoutDefinition definition;
            if (isScroll)
            {
                // SingleOrDefault throws if two entries share this name. The exception goes up
                // through BuildThemeSettings, because the call is outside its try block.
                definition = layoutFile.Layout.Where(k => k.Name == "Scroll-" + variant).SingleOrDefault();

                if (definition == null)
                {
                    // fallback sur scroll any
                    definition = layoutFile.Layout.Where(k => k.Name == "Any" && k.Type == "Scroll").SingleOrDefault();
                }
            }
            else if (is235)
            {
                // 2:35 definitions reuse the plain variant name and are told apart from page ones
                // only by Type "2:35".
                definition = layoutFile.Layout.Where(k => k.Name == variant && k.Type == "2:35").SingleOrDefault();
                if (definition == null)
                {
                    // fallback sur 2:35 any
                    definition = layoutFile.Layout.Where(k => k.Name == "Any" && k.Type == "2:35").SingleOrDefault();
                }
            }
            else
            {
                var variant2x6Definition = variant;
                definition = layoutFile.Layout.Where(k => k.Name == variant2x6Definition && k.Type == "Page").SingleOrDefault();

                if (definition == null)
                {
                    // fallback sur la page any
                    definition = layoutFile.Layout.Where(k => k.Name == "Any" && k.Type == "Page").SingleOrDefault();
                }
            }

            if (definition == null)
            {
                // Last resort: FirstOrDefault, unlike the calls above, tolerates several "Any"
                // entries and takes the first of them.
                definition = layoutFile.Layout.Where(k => k.Name == "Any").FirstOrDefault();
            }

            return definition;
        }

        /// <summary>
        /// Builds one menu's settings from the chosen layout. It sets the fixed parts (background,
        /// layout type, prefabs), creates the sub-settings object for the layout type, and then
        /// parses each listed property independently so that one bad value does not stop the
        /// others.
        /// </summary>
        private static MenuSettings GenerateMenuSettingFromLayoutFile(MenuCode menuCode, LayoutDefinition layout, ThemeDefinitionLoader themeDefinitionHelper)
        {
            var menuSettings = new MenuSettings();
            menuSettings.MenuCode = menuCode;

            // Prefab variant is "Scroll" only when the layout name starts with "scroll". The
            // scroll fallback entry is named "Any", so it gets the "Any" prefabs even though its
            // Type is "Scroll".
            var variant = "Any";
            if (layout.Name.ToLowerInvariant().StartsWith("scroll"))
            {
                variant = "Scroll";
            }

            menuSettings.Background = themeDefinitionHelper.GetBackgroundForMenuCode(menuCode);
            // 2:35 layouts are treated as Page menus from here on, so they receive page properties
            // and a PageMenuSettings object.
            menuSettings.MenuLayoutType = layout.Type == "2:35" ? "Page" : layout.Type;
            menuSettings.ButtonPrefabName = ThemePrefabsLoader.GetButtonPrefab(menuCode, variant);
            menuSettings.SelectionBorderPrefab = ThemePrefabsLoader.GetBorderPrefab(menuCode, variant);
            menuSettings.ButtonShadowPrefab = ThemePrefabsLoader.GetShadowPrefab(menuCode, variant);

            // These eight properties are parsed for every layout type. The switch below appends
            // type-specific ones.
            List<MenuSettingsPropertyEnum> listOfPropertiesToParse = new List<MenuSettingsPropertyEnum>();
            listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.ButtonSize);
            listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.TextureSize);
            listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.ZoomRange);
            listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.MirrorEffectColor);
            listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.MirrorEffectHeight);
            listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.SelectionBorderPosition);
            listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.ForceTitleVisible);
            listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.SelectionBorderMarginTRBL);

            // An unrecognised layout type falls to default: only the common properties are parsed
            // and no sub-settings object is created.
            switch (menuSettings.MenuLayoutType)
            {
                case "Page":
                    listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.ColsAndRows);
                    listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.AlignmentHV);
                    listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.PaddingTRBL);
                    listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.MarginTRBL);
                    menuSettings.PageMenuSettings = new PageMenuSettings();
                    break;
                case "Scroll":
                    listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.MarginTRBL);
                    listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.InnerLine);
                    listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.ButtonHorizontalMargin);
                    listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.VerticalAlignment);
                    menuSettings.ScrollMenuSettings = new ScrollMenuSettings();
                    break;
                case "Perspective":
                    listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.ButtonsOffsets);
                    listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.EulerCameraAngles);
                    listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.EulerButtonAngles); 
                    listOfPropertiesToParse.Add(MenuSettingsPropertyEnum.XSpacing);
                    menuSettings.PerspectiveMenuSettings = new PerspectiveMenuSettings();
                    // The curve prefab name is fixed and not read from the layout data.
                    menuSettings.PerspectiveMenuSettings.CurvePrefabName = "BumpCurve";
                    break;
                default:
                    break;
            }

            // Each property gets its own try, so a failed parse leaves only that field at whatever
            // value MenuSettings starts with.
            for (int i = 0; i < listOfPropertiesToParse.Count; i++)
            {
                try
                {
                    var property = listOfPropertiesToParse[i];
                    switch (property)
                    {
                        case MenuSettingsPropertyEnum.ButtonSize:
                            ProcessButtonSizeSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.TextureSize:
                            ProcessTextureSizeSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.ZoomRange:
                            ProcessZoomRangeSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.SelectionBorderPosition:
                            ProcessSelectionBorderPositionSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.ForceTitleVisible:
                            ProcessForceTitleVisibleSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.MirrorEffectColor:
                            ProcessMirrorEffectColorSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.MirrorEffectHeight:
                            ProcessMirrorEffectHeightSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.SelectionBorderMarginTRBL:
                            ProcessSelectionBorderMarginSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.ColsAndRows:
                            ProcessColsAndRowsSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.AlignmentHV:
                            ProcessAlignmentHVSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.PaddingTRBL:
                            ProcessPaddingSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.MarginTRBL:
                            ProcessMarginSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.InnerLine:
                            ProcessInnerLineSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.ButtonHorizontalMargin:
                            ProcessButtonHorizontalMarginSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.VerticalAlignment:
                            ProcessVerticalAlignmentSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.ButtonsOffsets:
                            ProcessButtonOffsetsSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.EulerCameraAngles:
                            ProcessEulerCameraAnglesSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.EulerButtonAngles:
                            ProcessEulerButtonAnglesSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        case MenuSettingsPropertyEnum.XSpacing:
                            ProcessXSpacingSetting(menuSettings, GetPropertyValueFromLayout(layout, property.ToString()));
                            break;
                        default:
                            break;
                    }
                }
                catch 
                {
                    // Logging reads the raw value again. GetPropertyValueFromLayout catches its
                    // own errors, so this call cannot throw for a missing property.
                    UnityEngine.Debug.LogError(string.Format("Une erreur est survenue pendant le parsage de la propriété {0}. MenuCode : {1}, Layout : {2}. Valeur brute récupérée : {3}",
                        listOfPropertiesToParse[i], menuCode, layout.Name, GetPropertyValueFromLayout(layout, listOfPropertiesToParse[i].ToString())));
                    continue;
                }
            }
            
            return menuSettings;
        }

        /// <summary>
        /// Returns the Value of the single data entry with this name. If the entry is missing,
        /// SingleOrDefault gives null and reading Value throws. If the name appears twice,
        /// SingleOrDefault throws. In both cases the catch returns the built-in default instead. A
        /// null layout.Data also ends up at the default.
        /// </summary>
        private static string GetPropertyValueFromLayout(LayoutDefinition layout, string propertyName)
        {
            try
            {
                return layout.Data.Where(k => k.Name == propertyName).SingleOrDefault().Value;
            }
            catch
            {
                return GetDefaultValueForProperty(propertyName);
            }
        }

        private static string GetDefaultValueForProperty(string propertyName)
        {
            // The result of TryParse is ignored. If the name does not parse, property holds the
            // enum's zero value, and the switch then returns that member's default. Callers here
            // always pass an enum member's ToString, so the parse succeeds.
            Enum.TryParse(propertyName, out MenuSettingsPropertyEnum property);

            switch (property)
            {
                case MenuSettingsPropertyEnum.ButtonSize: return "100_100";
                case MenuSettingsPropertyEnum.TextureSize: return "100_100";
                case MenuSettingsPropertyEnum.ZoomRange: return "1_1";
                // Colour kept as a raw hex string; it is stored as-is by
                // ProcessMirrorEffectColorSetting without parsing.
                case MenuSettingsPropertyEnum.MirrorEffectColor: return "505050C8";
                case MenuSettingsPropertyEnum.MirrorEffectHeight: return "0";
                case MenuSettingsPropertyEnum.SelectionBorderPosition: return "Front";
                case MenuSettingsPropertyEnum.ForceTitleVisible: return "False";
                case MenuSettingsPropertyEnum.SelectionBorderMarginTRBL: return "0_0_0_0";
                case MenuSettingsPropertyEnum.ColsAndRows: return "1_1";
                case MenuSettingsPropertyEnum.AlignmentHV: return "Center_Center";
                case MenuSettingsPropertyEnum.PaddingTRBL: return "0_0_0_0";
                case MenuSettingsPropertyEnum.MarginTRBL: return "0_0_0_0";
                case MenuSettingsPropertyEnum.InnerLine: return "35";
                case MenuSettingsPropertyEnum.ButtonHorizontalMargin: return "35";
                case MenuSettingsPropertyEnum.VerticalAlignment: return "Center";
                // Three underscore-separated components, matching the three floats read by
                // ProcessButtonOffsetsSetting.
                case MenuSettingsPropertyEnum.ButtonsOffsets: return "0_200_0";
                case MenuSettingsPropertyEnum.EulerCameraAngles: return "-25_0_0";
                case MenuSettingsPropertyEnum.EulerButtonAngles: return "-25_0_0";
                case MenuSettingsPropertyEnum.XSpacing: return "265";
                // Reached for properties without a default; a null value then makes the processor
                // throw, which the caller logs.
                default:
                    return null;
            }
        }

        #region Process data

        /// <summary>
        /// Expects "width_height" as integers; "100_100" sets both to 100. A value with a single
        /// segment throws IndexOutOfRangeException.
        /// </summary>
        private static void ProcessButtonSizeSetting(MenuSettings menuSettings, string value)
        {
            menuSettings.ButtonWidth = int.Parse(value.Split('_')[0]);
            menuSettings.ButtonHeight = int.Parse(value.Split('_')[1]);

        }

        private static void ProcessTextureSizeSetting(MenuSettings menuSettings, string value)
        {
            menuSettings.TextureWidth = int.Parse(value.Split('_')[0]);
            menuSettings.TextureHeight = int.Parse(value.Split('_')[1]);
        }

        /// <summary>
        /// First segment is the unselected zoom and second the selected one. "1_1" means no zoom
        /// change on selection.
        /// </summary>
        private static void ProcessZoomRangeSetting(MenuSettings menuSettings, string value)
        {
            menuSettings.ZoomUnselected = ParseFloat.Compute(value.Split('_')[0]);
            menuSettings.ZoomSelected = ParseFloat.Compute(value.Split('_')[1]);
        }

        private static void ProcessMirrorEffectColorSetting(MenuSettings menuSettings, string value)
        {
            menuSettings.MirrorEffectColor = value;
        }

        private static void ProcessMirrorEffectHeightSetting(MenuSettings menuSettings, string value)
        {
            menuSettings.MirrorEffectHeight = ParseFloat.Compute(value);
        }

        private static void ProcessSelectionBorderPositionSetting(MenuSettings menuSettings, string value)
        {
            menuSettings.SelectionBorderPosition = value;
        }

        /// <summary>
        /// bool.Parse ignores case, so "False" and "false" both parse; anything else throws.
        /// </summary>
        private static void ProcessForceTitleVisibleSetting(MenuSettings menuSettings, string value)
        {
            menuSettings.ForceTitleVisible = bool.Parse(value);
        }

        /// <summary>
        /// Four segments in top, right, bottom, left order; "10_20_30_40" gives Top 10, Right 20,
        /// Bottom 30, Left 40.
        /// </summary>
        private static void ProcessSelectionBorderMarginSetting(MenuSettings menuSettings, string value)
        {
            menuSettings.SelectionBorderMargin = new Thickness()
            {
                Top = ParseFloat.Compute(value.Split('_')[0]),
                Right = ParseFloat.Compute(value.Split('_')[1]),
                Bottom = ParseFloat.Compute(value.Split('_')[2]),
                Left = ParseFloat.Compute(value.Split('_')[3])
            };
        }

        private static void ProcessColsAndRowsSetting(MenuSettings menuSettings, string value)
        {
            // Page-only properties do nothing unless the Page case created PageMenuSettings, which
            // also covers 2:35 layouts.
            if (menuSettings.PageMenuSettings == null)
                return;

            menuSettings.PageMenuSettings.ColCount = int.Parse(value.Split('_')[0]);
            menuSettings.PageMenuSettings.RowCount = int.Parse(value.Split('_')[1]);
        }

        private static void ProcessAlignmentHVSetting(MenuSettings menuSettings, string value)
        {
            if (menuSettings.PageMenuSettings == null)
                return;

            menuSettings.PageMenuSettings.HorizontalAlignment = value.Split('_')[0];
            menuSettings.PageMenuSettings.VerticalAlignment = value.Split('_')[1];
        }

        private static void ProcessPaddingSetting(MenuSettings menuSettings, string value)
        {
            if (menuSettings.PageMenuSettings == null)
                return;

            menuSettings.PageMenuSettings.Padding = new Thickness()
            {
                Top = ParseFloat.Compute(value.Split('_')[0]),
                Right = ParseFloat.Compute(value.Split('_')[1]),
                Bottom = ParseFloat.Compute(value.Split('_')[2]),
                Left = ParseFloat.Compute(value.Split('_')[3])
            };
        }

        /// <summary>
        /// Margin is shared by page and scroll layouts. Page margins are parsed as floats into a
        /// Thickness, while scroll margins use int.Parse, so a decimal margin fails only for scroll
        /// layouts. Only one of the two objects is created per menu, so one branch runs.
        /// </summary>
        private static void ProcessMarginSetting(MenuSettings menuSettings, string value)
        {
            if (menuSettings.PageMenuSettings != null)
            {
                menuSettings.PageMenuSettings.Margin = new Thickness()
                {
                    Top = ParseFloat.Compute(value.Split('_')[0]),
                    Right = ParseFloat.Compute(value.Split('_')[1]),
                    Bottom = ParseFloat.Compute(value.Split('_')[2]),
                    Left = ParseFloat.Compute(value.Split('_')[3])
                };
            }
            if (menuSettings.ScrollMenuSettings != null)
            {
                menuSettings.ScrollMenuSettings.TopMargin = int.Parse(value.Split('_')[0]);
                menuSettings.ScrollMenuSettings.RightMargin = int.Parse(value.Split('_')[1]);
                menuSettings.ScrollMenuSettings.BottomMargin = int.Parse(value.Split('_')[2]);
                menuSettings.ScrollMenuSettings.LeftMargin = int.Parse(value.Split('_')[3]);
            }
        }

        private static void ProcessInnerLineSetting(MenuSettings menuSettings, string value)
        {
            if (menuSettings.ScrollMenuSettings == null)
                return;

            // InnerLine is stored in the field named Interligne and must be an integer.
            menuSettings.ScrollMenuSettings.Interligne = int.Parse(value);
        }

        private static void ProcessButtonHorizontalMarginSetting(MenuSettings menuSettings, string value)
        {
            if (menuSettings.ScrollMenuSettings == null)
                return;

            menuSettings.ScrollMenuSettings.ButtonHorizontalMargin = int.Parse(value);
        }

        private static void ProcessVerticalAlignmentSetting(MenuSettings menuSettings, string value)
        {
            if (menuSettings.ScrollMenuSettings == null)
                return;

            menuSettings.ScrollMenuSettings.VerticalAlignment = value;
        }

        private static void ProcessButtonOffsetsSetting(MenuSettings menuSettings, string value)
        {
            if (menuSettings.PerspectiveMenuSettings == null)
                return;
            
            // Three floats taken from the first three segments; any extra segments are ignored and
            // fewer than three throws.
            menuSettings.PerspectiveMenuSettings.ButtonsOffsets = new float[]
            {
                ParseFloat.Compute(value.Split('_')[0]),
                ParseFloat.Compute(value.Split('_')[1]),
                ParseFloat.Compute(value.Split('_')[2])
            };
        }

        private static void ProcessEulerCameraAnglesSetting(MenuSettings menuSettings, string value)
        {
            if (menuSettings.PerspectiveMenuSettings == null)
                return;

            // Angles use the same three-segment layout as the offsets; the default "-25_0_0" sets
            // -25 on the first axis only.
            menuSettings.PerspectiveMenuSettings.EulerCameraAngle = new float[]
            {
                ParseFloat.Compute(value.Split('_')[0]),
                ParseFloat.Compute(value.Split('_')[1]),
                ParseFloat.Compute(value.Split('_')[2])
            };
        }

        private static void ProcessEulerButtonAnglesSetting(MenuSettings menuSettings, string value)
        {
            if (menuSettings.PerspectiveMenuSettings == null)
                return;

            menuSettings.PerspectiveMenuSettings.EulerButtonAngle = new float[]
            {
                ParseFloat.Compute(value.Split('_')[0]),
                ParseFloat.Compute(value.Split('_')[1]),
                ParseFloat.Compute(value.Split('_')[2])
            };
        }

        private static void ProcessXSpacingSetting(MenuSettings menuSettings, string value)
        {
            if (menuSettings.PerspectiveMenuSettings == null)
                return;

            // Single float, no underscores; the default is 265.
            menuSettings.PerspectiveMenuSettings.XSpacingBetweenElements = ParseFloat.Compute(value);
        }
        #endregion
    }
}
