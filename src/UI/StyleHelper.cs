/*
 * Sets the Font of every Text under this object to DefaultStyle's font at Start and whenever
 * DoUpdate is ticked, in edit mode as well.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    [System.Serializable]
    public class Style
    {
        public string Name;
        public Font Font;
        public string[] Component;
        public string[] Property;
        public string[] Value;
    }

    [ExecuteInEditMode]
    public class StyleHelper : MonoBehaviour
    {
        public Style DefaultStyle;

        /// <summary>
        /// A one-shot trigger: Update clears it before refreshing.
        /// </summary>
        public bool DoUpdate;

        private void Start()
        {
            Refresh();
        }

        private void Update()
        {
            if (DoUpdate)
            {
                DoUpdate = false;
                Refresh();
            }
        }

        private void Refresh()
        {
            // Includes a Text on this object itself; inactive children are skipped.
            var texts = transform.GetComponentsInChildren<Text>();
            foreach (var text in texts)
            {
                text.font = DefaultStyle.Font;
            }
        }
    }
}
