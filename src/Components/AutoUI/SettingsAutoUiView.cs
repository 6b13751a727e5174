/*
 * Settings panel built by AutoUiView; subclasses load values in Init and persist them in Save.
 */
using Assets.Scripts.Components.Settings;

namespace Assets.Scripts.Components.AutoUI
{
    public abstract class SettingsAutoUiView : AutoUiView
    {
        public abstract void Init(SettingsComponent settings);

        public abstract void Save();
    }
}
