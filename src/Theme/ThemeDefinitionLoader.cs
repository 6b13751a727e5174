/*
 * Loads a theme's JSON definition from Resources once, at construction, and answers layout queries
 * from it. Missing or malformed parts fall back to fixed defaults: -5 for synopsis positions and
 * 1.0 for pixel-per-unit multipliers. The background lookup falls back to the entry whose menu
 * code is "Any".
 */
using System;
using System.Linq;
using Assets.Scripts.Framework;
using JsonFx.Json;
using UnityEngine;

namespace Assets.Scripts.Theme
{
    public class ThemeDefinitionLoader
    {
        /// <summary>
        /// Set only by the constructor, which throws instead of returning an instance whose load
        /// failed.
        /// </summary>
        private ThemeDefinition _themeDefinition;
        
        public ThemeDefinitionLoader(string theme)
        {
            // A missing resource makes Load return null, so the .text access throws. That error
            // and any parse error are rethrown as one exception that names the theme and keeps the
            // inner message.
            try
            {
                var themeFile = Resources.Load<TextAsset>($"Themes/{theme}");
                _themeDefinition = JsonReader.Deserialize<ThemeDefinition>(themeFile.text);
            }
            catch (Exception e)
            {
                throw new Exception($"Le thème demandé ({theme}) ne possède pas de fichier thème définition dans le dossier des ressources. ({e.Message})");
            }
        }

        public string GetBackgroundForMenuCode(Renvetec.Api.Common.MenuCode menuCode)
        {
            var background = string.Empty;
            // SingleOrDefault throws if two entries share this menu code. With no match, the ?.
            // operator yields null.
            background = _themeDefinition.Backgrounds.Where(k => k.MenuCode == menuCode.ToString()).SingleOrDefault()?.Background;

            // A missing or empty background falls back to the "Any" entry, which may itself be
            // absent and give null.
            if (string.IsNullOrEmpty(background))
            {
                return _themeDefinition.Backgrounds.Where(k => k.MenuCode == "Any").SingleOrDefault()?.Background;
            }

            return background;
        }

        public float GetMovieSynopsisVerticalPosition()
        {
            try
            {
                if (_themeDefinition.MovieSynopsis == null)
                    return -5;

                // Only the text before the first underscore is computed, so "12_left" becomes
                // "12". A null position or a failed computation is caught and gives -5.
                return _themeDefinition.MovieSynopsis.VerticalPosition.Split('_')[0].Compute();
            }
            catch (Exception e)
            {
                Debug.LogError($"Fallback to -5 => {e.Message}");
                return -5;
            }
        }

        public float GetTvShowSynopsisVerticalPosition()
        {
            try
            {
                if (_themeDefinition.TvShowSynopsis == null)
                    return -5f;

                return _themeDefinition.TvShowSynopsis.VerticalPosition.Split('_')[0].Compute();
            }
            catch (Exception e)
            {
                Debug.LogError($"Fallback to -5 => {e.Message}");
                return -5;
            }
        }

        public float GetShowcaseSelectorPixelPerUnitMultiplier()
        {
            try
            {
                // A null ShowcaseMenu throws here and is caught, which yields the 1.0 default.
                return _themeDefinition.ShowcaseMenu.ShowcaseSelectorPixelPerUnitMultiplier;
            }
            catch
            {
                return 1.0f;
            }
        }

        public float GetModulesSelectorPixelPerUnitMultiplier()
        {
            try
            {
                return _themeDefinition.ShowcaseMenu.ModulesSelectorPixelPerUnitMultiplier;
            }
            catch
            {
                return 1.0f;
            }
        }
    }
}
