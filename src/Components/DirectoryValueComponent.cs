/*
 * A row in a folder selection list that shows a folder, an add-folder entry or an add-device
 * entry, and passes clicks to its parent FolderSelectComponent. A deletable folder row has two
 * states. In the default state its name is highlighted and a click opens the folder. In the delete
 * state, entered by holding the right arrow, its delete label is highlighted and a click clears
 * the stored credential for the row and removes the row. Update recolors both labels each frame
 * from the current selection, the arrow keys and this state.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.FolderMobile;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Components
{
    public class DirectoryValueComponent : MonoBehaviour
    {
        #region Fields
        // -------------------------------------------------------------------------------------------------------------
        // FIELDS
        // -------------------------------------------------------------------------------------------------------------
        private bool DefaultState = true;
        public Text Text;
        /// <summary>
        /// Read once in Start to show or hide DeleteTriggerObject, so it must be set before Start;
        /// changing it later does not toggle that object.
        /// </summary>
        public bool deletable { get; set; }
        /// <summary>
        /// Must carry a Text component, because Update recolors it.
        /// </summary>
        public GameObject DeleteTriggerObject;
        // Keep track of parent to trigger its events when child is selected
        public FolderSelectComponent Parent;
        /// <summary>
        /// Set by SetTextFromPath and handed back to the parent when the folder is chosen.
        /// </summary>
        private FolderInfo _pathKeeper;
        public FolderSelectElementType ElementType;
        public Selectable OnUp, OnDown, OnLeft, OnRight;
        #endregion


        #region Methods
        // -------------------------------------------------------------------------------------------------------------
        // METHODS
        // -------------------------------------------------------------------------------------------------------------
        // Use this for initialization
        private void Start()
        {
            DeleteTriggerObject.SetActive(deletable);
        }

        // -------------------------------------------------------------------------------------------------------------
        // METHODS
        // -------------------------------------------------------------------------------------------------------------
        // Update is called once per frame
        private void Update()
        {
            // A row that is not selected shows both labels in gray and keeps its state, so a row
            // left in the delete state returns to it when it is selected again.
            if (EventSystem.current.currentSelectedGameObject != gameObject) {
                Text.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                DeleteTriggerObject.GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                return;
            } else if (!deletable) {
                Text.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                return;
            } else if (Input.GetKey(KeyCode.UpArrow) ||
                Input.GetKey(KeyCode.DownArrow) ||
                Input.GetKey(KeyCode.LeftArrow)) {
                // Keys are read as held, not as pressed. Up, down or left returns the row to the
                // default state and skips recoloring for that frame.
                BackToDefaultState();
                return;
            } else if (Input.GetKey(KeyCode.RightArrow)) {
                // Holding right selects the delete label, and the recoloring below then shows that
                // label white and the name gray.
                EnableToDelete();
            }
            if (deletable) {
                if (DefaultState) {
                    Text.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                    DeleteTriggerObject.GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                }
                else {
                    Text.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                    DeleteTriggerObject.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                }
            }
        }

        public void OnClick()
        {
            switch (ElementType) {
                case FolderSelectElementType.Folder:
                    // A folder that is not deletable, or a deletable one in its default state, is
                    // opened through the parent.
                    if (!deletable || DefaultState)
                        Parent.OnChoiceElemenCoroutine(_pathKeeper);
                    else {
                        try {
                            // The credential is looked up by this GameObject's name. A null result
                            // skips the clearing but still saves and rebuilds the list. Any
                            // exception in these steps is caught and logged, and then the row is
                            // not destroyed.
                            Credential credential = ZappitiBusiness.Instance.Configuration.GetCredential(name);
                            if (credential != null) {
                                credential.IsHostNameManual = false;
                                credential.SharedFolder = null;
                            }

                            ZappitiBusiness.Instance.SaveConfiguration();
                            StartCoroutine(Parent.InitDeviceList());
                            Destroy(gameObject);
                        } catch {
                            Debug.Log("Suppression du directory value a échoué");
                        }
                    }
                    break;
                case FolderSelectElementType.AddSettingsFolder:
                    Parent.OnConfirmPress();
                    break;
                case FolderSelectElementType.AddManualDevice:
                    Parent.OnAddDevicePress();
                    break;
            }
        }

        public void EnableToDelete()
        {
            DefaultState = false;
        }
        public void BackToDefaultState()
        {
            DefaultState = true;
        }
        #region Public functions

        public void SetTextFromPath(FolderInfo folder)
        {
            _pathKeeper = folder;
            Text.text = _pathKeeper.ToString();
        }

        // -------------------------------------------------------------------------------------------------------------
        // METHODS
        // -------------------------------------------------------------------------------------------------------------
        public void InitNavigation()
        {
            // Replaces automatic navigation with the four links set in the inspector; a null link
            // leaves that direction with no target. A Selectable must be on this GameObject.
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
