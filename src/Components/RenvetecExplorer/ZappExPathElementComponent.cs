/*
 * Shows one element of a folder path as text, with the folder name passed through the
 * right-to-left converter, or "Home" when the folder is null. Selecting the element tints the text
 * with a fixed highlight colour, and deselecting restores the colour saved at selection.
 */
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Components.RenvetecExplorer
{
    public class ZappExPathElementComponent : MonoBehaviour
    {
        public static ZappExPathElementComponent Current;

        public Image Separator;
        public Button PathButton;
        public Text PathText;
        public Animator Animator;

        public HorizontalLayoutGroup ContentLayout;

        public ZappitiExplorerComponent Parent;
        private FolderInfo _folder;
        private bool _isHighlighted;
        private Color? _originalColor;
        private bool _isSelected;

        public FolderInfo Folder
        {
            get { return _folder; }
            set
            {
                _folder = value;

                if (_folder != null)
                {
                    // The folder's ToString output is what the converter receives.
                    PathText.text = _folder.ToString();
                    var rtlConverter = new RightToLeftLanguageHelper();
                    PathText.text = rtlConverter.ComputeRTLConversionForFileName(PathText.text, null);
                }
                else
                {
                    PathText.text = "Home";

                    // The padding and spacing apply only to the null-folder case; assigning a
                    // folder later does not revert them.
                    if (ContentLayout != null)
                    {
                        ContentLayout.padding = new RectOffset(5, 0, 0, 0);
                        ContentLayout.spacing = 10;
                    }
                }
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                if (_isSelected)
                {
                    // The colour in place when selection happens is saved so deselecting can
                    // restore it.
                    _originalColor = PathText.color;
                    // Fixed highlight colour: full red, partial green, no blue, fully opaque.
                    PathText.color = new Color(1, 0.7058824f, 0, 1);
                }
                else
                {
                    // If the element was never selected, nothing was saved and the colour stays as
                    // it is.
                    if (_originalColor != null)
                    {
                        PathText.color = (Color) _originalColor;
                    }
                }
            }
        }
    }
}
