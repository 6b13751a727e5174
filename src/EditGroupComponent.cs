/*
 * Holds the name field and the id of a group being edited.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Assets.Scripts.Controllers.Applications;

public class EditGroupComponent : MonoBehaviour {

    #region Members
    // -----------------------------------------------------------------------------------------------------------------
    // MEMBERS
    // -----------------------------------------------------------------------------------------------------------------
    public InputField Name;
    /// <summary>
    /// Identifier of the group, set by the constructor from the given Guid and open for other code
    /// to read or change.
    /// </summary>
    public Guid id;
    #endregion

    #region Methodes
    // -----------------------------------------------------------------------------------------------------------------
    // METHODS
    // -----------------------------------------------------------------------------------------------------------------
    public EditGroupComponent(Guid groupeid)
    {
        id = groupeid;
    }

    #endregion
}
