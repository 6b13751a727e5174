/*
 * Holds the data for one choice row; IsMoving marks the choice picked for moving.
 */
using System;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class EditableChoiceModel
{
    public String Text;
    public EditableChoicesComponent ControllerComponent;
    public LayoutGridHandler Handler;

    public bool IsMoving;
}
