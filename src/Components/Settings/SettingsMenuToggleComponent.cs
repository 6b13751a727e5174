/*
 * Links the five settings menu toggles into an explicit navigation ring for keyboard or gamepad
 * use. Each toggle's Right points at the current view's first element.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Settings {
    public class SettingsMenuToggleComponent : MonoBehaviour
    {
        public Selectable FoldersToggle;
        public Selectable OptionsToggle;
        public Selectable IdentifToggle;
        public Selectable AccountToggle;
        public Selectable ShareToggle;

        void Start()
        {
        }

        void Update()
        {

        }

        /// <summary>
        /// Up and Down form a wrapping cycle: Folders, Options, Identif, Account, Share, then back
        /// to Folders. Every toggle's Left copies FoldersToggle's Left. FoldersToggle is rebuilt
        /// first with its own old Left kept, so all five end up sharing the Left target it had
        /// before the call.
        /// </summary>
        public void SetRightNavigation(Selectable target)
        {
            FoldersToggle.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = ShareToggle,
                selectOnDown = OptionsToggle,
                selectOnRight = target,
                selectOnLeft = FoldersToggle.navigation.selectOnLeft
            };
            OptionsToggle.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = FoldersToggle,
                selectOnDown = IdentifToggle,
                selectOnRight = target,
                selectOnLeft = FoldersToggle.navigation.selectOnLeft
            };
            IdentifToggle.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = OptionsToggle,
                selectOnDown = AccountToggle,
                selectOnRight = target,
                selectOnLeft = FoldersToggle.navigation.selectOnLeft
            };
            AccountToggle.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = IdentifToggle,
                selectOnDown = ShareToggle,
                selectOnRight = target,
                selectOnLeft = FoldersToggle.navigation.selectOnLeft
            };
            ShareToggle.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = AccountToggle,
                selectOnDown = FoldersToggle,
                selectOnRight = target,
                selectOnLeft = FoldersToggle.navigation.selectOnLeft
            };
        }
    }
}
