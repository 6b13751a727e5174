/*
 * Shows one folder in a mobile folder list as a type popup, a formatted path label, a mapped-to
 * label and delete and edit buttons. Start fills the popup, shows the folder's current type and
 * path, and hooks up type changes and the delete button. A type change is written back to Folder,
 * and the parent list is asked to rescan. Delete and edit requests go to the parent list
 * component, and EditEnd redraws the two labels from Folder. InitNavigation sets explicit up and
 * down links on the entry's selectables from OnUp and OnDown.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Components.Settings;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Components.FolderMobile
{
    public class FolderMobileComponent : MonoBehaviour
    {
        public GameObject                   FolderSelectPrefab;
        public Assets.Scripts.UI.Popup      Typepopup;
        public Folder                       Folder { get; set; }
        public Text                         Path;
        public Text                         MappedTo;
        public Button                       DeleteButton;
        public Button                       Edit;

        public FolderViewMobileComponent    parent;
        public Selectable                   OnUp;
        public Selectable                   OnDown;
        public Selectable                   OnLeft;

        private void Start()
        {
            // Keys are FolderType names, so TypeChanged can parse the selected key back into the
            // enum. Values are the localized labels, and Video uses the "custom" label.
            var items = new Dictionary<string, object>
            {
                { global::Renvetec.Api.Common.FolderType.Movies.ToString(),              LocalizationComponent.TranslateText("SettingsTabScrapers.FolderTypeMovie") },
                { global::Renvetec.Api.Common.FolderType.Video.ToString(),              LocalizationComponent.TranslateText("SettingsTabScrapers.FolderTypeCustom") },
                { global::Renvetec.Api.Common.FolderType.TvShows.ToString(),             LocalizationComponent.TranslateText("SettingsTabScrapers.FolderTypeTVShow") }
            };

            Typepopup.Fill(items, "SettingsTabScrapers.FolderType");
            if (Folder != null)
            {
                // The selection is made before the handler is attached, so this initial selection
                // runs no TypeChanged and asks for no rescan.
                Typepopup.SetSelectedKey(Folder.Type.ToString(), true);
                Typepopup.SelectedValueChanged += s => TypeChanged();

                // A folder with a storage id shows as "<label> \path". For example, VolumeLabel
                // "USB" and Path "Music/Rock" give "<USB> \Music\Rock". Without a label, the
                // localized removable-media text takes its place.
                if (Folder.StorageId != Guid.Empty)
                {
                    if (string.IsNullOrEmpty(Folder.VolumeLabel))
                    {
                        Path.text = "<" + LocalizationComponent.TranslateText("FolderSelect.Amovible") + "> \\" + Folder.Path;
                    }
                    else
                    {
                        Path.text = "<" + Folder.VolumeLabel + "> \\" + Folder.Path;
                    }
                    // Forward slashes become backslashes only in this storage branch.
                    Path.text = Path.text.Replace("/", "\\");
                }
                else if (!string.IsNullOrEmpty(Folder.Host) && !string.IsNullOrEmpty(Folder.VolumeLabel))
                {
                    // Every occurrence of the host name in the path is replaced by the volume
                    // label.
                    Path.text = Folder.Path.Replace(Folder.Host, Folder.VolumeLabel);
                }
                else
                {
                    Path.text = Folder.Path;
                }

                this.MappedTo.text = Folder.GetMappedTo();
            }
            DeleteButton.onClick.AddListener(OnPressDeleteButton);
        }

        private void TypeChanged()
        {
            // Enum.Parse throws if the key is not a FolderType name. The keys come from the
            // dictionary filled in Start.
            Folder.Type = (FolderType)Enum.Parse(typeof(FolderType), Typepopup.SelectedKey);

            if (parent != null)
            {
                parent.NeedReScan();
            }
        }

        public void OnPressDeleteButton()
        {
            parent.DestroyFolder(gameObject);
        }

        public void OnPressEditButton()
        {
            // The list is found by walking up the hierarchy, not through the parent field, which
            // this local hides.
            var parent = GetComponentInParent<FolderViewMobileComponent>();
            parent.EditFolder(this);
        }


        public void EditEnd()
        {
            // Unlike Start, there is no host-to-label substitution here, so folders without a
            // storage id show their raw Path.
            if (Folder.StorageId != Guid.Empty)
            {
                if (string.IsNullOrEmpty(Folder.VolumeLabel))
                {
                    this.Path.text = "<" + LocalizationComponent.TranslateText("FolderSelect.Amovible") + "> \\" + Folder.Path;
                }
                else
                {
                    this.Path.text = "<" + Folder.VolumeLabel + "> \\" + Folder.Path;
                }
                this.Path.text = this.Path.text.Replace("/", "\\");
            }
            else
            {
                this.Path.text = Folder.Path;
            }
            this.MappedTo.text = Folder.GetMappedTo();
        }

        public void InitNavigation()
        {
            // Only the popup button gets the OnLeft link. The buttons keep their existing left
            // links.
            InitNavigationFor(Typepopup.GetComponent<Button>(), OnLeft);
            InitNavigationFor(DeleteButton);
            InitNavigationFor(Edit);
        }

        /// <summary>
        /// Up and down always point to OnUp and OnDown. Right is kept, and left is replaced only
        /// when onLeft is given.
        /// </summary>
        private void InitNavigationFor(Selectable selectable, Selectable onLeft = null)
        {
            selectable.navigation = new Navigation()
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = OnUp,
                selectOnDown = OnDown,
                selectOnLeft = onLeft ?? selectable.navigation.selectOnLeft,
                selectOnRight = selectable.navigation.selectOnRight
            };
        }

        public Selectable GetFirstElement()
        {
            return Typepopup.GetComponent<Button>();
        }

        public Selectable GetLastElement()
        {
            return DeleteButton;
        }
    }
}
