/*
 * A row in a folder selection list that shows one file and passes its path to the parent
 * FolderSelectComponent when clicked. SetTextFromPath normalizes the separators, keeps the result
 * for the click, and shows the file name when one is found.
 */
using Assets.Scripts.Components.FolderMobile;
using Assets.Scripts.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class FileValueComponent : MonoBehaviour
    {

        #region Fields
        // -------------------------------------------------------------------------------------------------------------
        // FIELDS
        // -------------------------------------------------------------------------------------------------------------
        public Text Text;
        // Keep track of parent to trigger its events when child is selected
        public FolderSelectComponent Parent;
        /// <summary>
        /// The normalized path from SetTextFromPath, which OnClick sends to the parent unchanged.
        /// </summary>
        private string _path;
        public Selectable OnUp, OnDown, OnLeft, OnRight;
        #endregion


        #region Methods
        // -------------------------------------------------------------------------------------------------------------
        // METHODS
        // -------------------------------------------------------------------------------------------------------------
        // Use this for initialization
        private void Start()
        {

        }

        // -------------------------------------------------------------------------------------------------------------
        // METHODS
        // -------------------------------------------------------------------------------------------------------------
        // Update is called once per frame
        private void Update()
        {
        }

        public void OnClick()
        {
            Parent.OnConfirmFilePress(_path);
        }
        #region Public functions
        public void SetTextFromPath(string path)
        {
            // A path containing any backslash is switched to backslashes throughout, so "C:/a\b"
            // becomes "C:\a\b".
            if (path.Contains(@"\")) {
                path = path.Replace('/', '\\');
            } else {
                path = path.Replace('\\', '/');
            }
            // Doubled backslashes collapse to one, so "C:\a\\b" becomes "C:\a\b". A path that
            // starts with two backslashes keeps all its doubles.
            if (!path.StartsWith(@"\\"))
                path = path.Replace(@"\\", @"\");
            _path = path;
            string filename = PathHelper.GetFileName(path);
            // Falls back to the full path when PathHelper finds no file name.
            Text.text = string.IsNullOrEmpty(filename) ? path : filename;
        }

        // -------------------------------------------------------------------------------------------------------------
        // METHODS
        // -------------------------------------------------------------------------------------------------------------
        public void InitNavigation()
        {
            // Replaces automatic navigation with the four inspector links; a Selectable must be on
            // this GameObject.
            gameObject.GetComponent<Selectable>().navigation = new Navigation()
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp =  OnUp,
                selectOnDown = OnDown,
                selectOnLeft = OnLeft,
                selectOnRight = OnRight,
            };
        }
        #endregion
        #endregion

    }
}
