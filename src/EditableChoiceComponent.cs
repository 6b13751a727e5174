/*
 * Shows one EditableChoiceModel as a row of the choice list, in one of two modes read from the
 * controller. In normal mode a focused row shows its edit, move and delete options. In moving mode
 * the options are hidden and a whole-line selectable is shown instead. Set binds the row to a
 * model and index, Focused and Unfocused repaint it, and clicks are forwarded to the
 * EditableChoicesComponent reached through the parent list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = System.Object;
using Assets.Scripts.UI;
using TMPro;
using Button = UnityEngine.UI.Button;
using Assets.Scripts.Components;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.ScrollList;

public class EditableChoiceComponent : AbstractScrollListElementComponent<EditableChoiceModel, EditableChoicesComponent>, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Color _unselectedBack;
    [SerializeField] private Color _selectedBack;
    [SerializeField] UnityEngine.UI.Text _labelText;
    [SerializeField] UnityEngine.UI.Image _backImage;
    [SerializeField] UnityEngine.UI.Image _borderImage;

    [SerializeField] CustomButton _editButton;
    [SerializeField] CustomButton _moveButton;
    [SerializeField] CustomButton _deleteButton;

    [SerializeField] public CanvasGroup Options;
    [SerializeField] private CustomButton _lineSelectable;
    [SerializeField] LayoutGridElement _gridElement;
    
    /// <summary>
    /// Stays true until the first Focused or Unfocused call, so InitButtons subscribes the button
    /// handlers on every call before that, and the line selectable's visibility is first set in
    /// UpdateGraphicalElements.
    /// </summary>
    private bool _isFirstInit = true;
    private bool _isPointerOver;
    EditableChoicesComponent _controller;

    public override void Set(EditableChoiceModel model, int index, ScrollListComponent<EditableChoiceModel, EditableChoicesComponent> parent)
    {
        Model = model;
        Index = index;
        ScrollListParent = parent;
        // The cast requires the parent to be an EditableChoicesScrollComponent; it is the only way
        // the row reaches its controller.
        _controller = ((EditableChoicesScrollComponent)parent).Controller;
        _labelText.text = model.Text;
        _gridElement.Handler = model.Handler;
        _gridElement.RegisterToHandler();
        // MANDATORY OTHERWISE IT'S NOT UPDATED
        _gridElement.Recalculate();

        InitButtons();
        
        SetPosition(index);
    }

    public void UpdateMovingMode()
    {
        InitButtons();
    }
    
    private void InitButtons()
    {
        // The option buttons stay hidden on every row while moving mode is on.
        Options.gameObject.SetActive(!IsMovingMode());

        if (_isFirstInit)
        {
            _lineSelectable.OnSelected += SelectSubButton("EditMedia.MoveTip");
            _editButton.OnSelected += SelectSubButton("EditMedia.EditEntry");
            _moveButton.OnSelected += SelectSubButton("EditMedia.MoveEntry");
            _deleteButton.OnSelected += SelectSubButton("EditMedia.DeleteEntry");
        }
        else
        {
            _lineSelectable.gameObject.SetActive(IsMovingMode());
        }
    }

    public override void Focused()
    {
        UpdateGraphicalElements(true);
    }

    public override void Unfocused()
    {
        UpdateGraphicalElements(false);
    }

    /// <summary>
    /// Resets every visual to its unfocused default, then applies what the mode needs. In normal
    /// mode, focus gives the selected background and visible options. In moving mode, focus shows
    /// the border, and the moving row's label is drawn at 0.1 alpha.
    /// </summary>
    private void UpdateGraphicalElements(bool isFocused)
    {
        if (_isFirstInit)
        {
            _isFirstInit = false;
            _lineSelectable.gameObject.SetActive(IsMovingMode());
        }
        _backImage.color = _unselectedBack;
        _borderImage.enabled = false;
        _labelText.color = new Color(_labelText.color.r, _labelText.color.g, _labelText.color.b, 1);
        Options.alpha = 0;
            
        if (!IsMovingMode()) 
        {
            if(isFocused)
            {
                _backImage.color = _selectedBack;
                Options.alpha = 1;
            }
            return;
        }
        
        if(isFocused)
        {
            _borderImage.enabled = true;
        }
                            
        if(Model.IsMoving)
        {
            _labelText.color = new Color(_labelText.color.r, _labelText.color.g, _labelText.color.b, 0.1f);
        }
    }
    
    private void SetTextInfo(String message)
    {
        _controller.SetTextInfo(message);
    }

    public void Select()
    {
        ScrollListParent.SelectedItem = this;
    }

    /// <summary>
    /// The returned handler keeps its localization key. If this row is already selected, it only
    /// repaints the row as focused; otherwise it makes the row the selected item. In both cases the
    /// translated tip is sent to the controller.
    /// </summary>
    public Action SelectSubButton(String text)
    {
        return () =>   
        {
            if(ScrollListParent.SelectedItem == this)
            {
                Focused();
            }
            else
            {
                ScrollListParent.SelectedItem = this;
            }
            
            SetTextInfo(LocalizationComponent.TranslateText(text));
        };
    }

    public void EditClick()
    {
        _controller.EditChoice(Index);
    }

    /// <summary>
    /// Acts as a toggle. Outside moving mode, a click flags this model and starts the move from its
    /// index; during moving mode, a click ends the move at this row's index.
    /// </summary>
    public void MoveClick()
    {
        if(!IsMovingMode())
        {
            Model.IsMoving = true;
            _controller.StartMovingChoice(Index);
            return;
        }  
        _controller.EndMovingChoice(Index);
    }

    public void DeleteClick()
    {
        // Read before Remove so the selection returns to the same slot, which the next model now
        // fills. An emptied list exits instead.
        var indexSelected = ScrollListParent.IndexSelected;
        ScrollListParent.Remove(Model);

        if (ScrollListParent?.GetModels() == null || ScrollListParent.GetModels().Count == 0)
        {
            _controller.ExitScrollList();
            return;
        }

        ScrollListParent.SelectElementAtIndex(indexSelected);
    }

    public bool IsMovingMode()
    {
        return _controller.IsMovingMode();
    }

    /// <summary>
    /// Reports pointer hover only.
    /// </summary>
    public bool IsFocused()
    {
        return _isPointerOver;
    }

    public EditableChoiceModel GetModel()
    {
        return Model;
    }
    
    public bool IsSelected()
    {
        // Compares indexes, not references; it is false when nothing is selected.
        return ScrollListParent.SelectedItem?.Index == Index;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _isPointerOver = true;
        ScrollListParent.SelectedItem = this;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _isPointerOver = false;
    }
}
