using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Settings
{
    /// <summary>
    /// Lets the user replace the commands the virtual remote sends: one line per remote command,
    /// with a field for the custom command sent instead. An empty field restores the built-in
    /// command.
    /// </summary>
    public class EditCustomRemoteCommandsComponent : MonoBehaviour
    {
        /// <summary>
        /// Remote commands offered for replacement, as the virtual remote sends them.
        /// </summary>
        public string[] Commands;

        /// <summary>
        /// Line with a Text for the command and an InputField for its replacement.
        /// </summary>
        public GameObject LinePrefab;

        public GameObject LinesContainer;

        private void Start()
        {
            InputField previous = null;
            foreach (var command in Commands)
            {
                var line = GUIHelper.Instanciate(LinePrefab, LinesContainer);
                line.GetComponentInChildren<Text>().text = command;

                var input = line.GetComponentInChildren<InputField>();
                input.text = ZappitiBusiness.Instance.Configuration.GetCustomRemoteCommands(command) ?? string.Empty;
                string key = command;
                input.onEndEdit.AddListener(value =>
                {
                    ZappitiBusiness.Instance.Configuration.SetCustomRemoteCommands(key, value);
                    ZappitiBusiness.Instance.SaveConfiguration();
                });

                // The fields are chained from top to bottom.
                input.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = previous
                };
                if (previous != null)
                {
                    previous.navigation = new Navigation
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnUp = previous.navigation.selectOnUp,
                        selectOnDown = input
                    };
                }
                previous = input;
            }
        }
    }
}
