/*
 * Reorders the choice rows by swapping models between two positions, and keeps a link to the
 * EditableChoicesComponent that the rows use as their controller.
 */
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.ScrollList;
using Object = System.Object;

public class EditableChoicesScrollComponent : ScrollListComponent<EditableChoiceModel, EditableChoicesComponent>
{
    public EditableChoicesComponent Controller;

    private void Awake()
    {
        base.Awake();
        
        OnUp.OnSelected = ResetOnExit;
    }

    private void ResetOnExit()
    {
        // Checked before PreviousIndex moves the selection, so pressing up on the first row clears
        // the selection.
        var isOnFirstIndex = SelectedItem.Index == 0;
        PreviousIndex();
        
        if(isOnFirstIndex)
        {
            SelectedItem = null;
        }
        
    }

    public void Swap(int firstIndex, int secondIndex)
    {
        try
        {
            var models = GetModels();
            if (firstIndex == secondIndex)
            {
                return;
            }

            // Swaps inside the model list itself; swapping 1 and 3 turns A,B,C,D into A,D,C,B. The
            // pooled rows at those indexes are then re-Set, keeping their own index and parent.
            var toSwap = models[firstIndex];
            models[firstIndex] = models[secondIndex];
            models[secondIndex] = toSwap;

            var firstComponent = GetTransformObjectFromPoolByIndex(firstIndex)?.gameObject.GetComponent<EditableChoiceComponent>();
            var secondComponent = GetTransformObjectFromPoolByIndex(secondIndex)?.gameObject.GetComponent<EditableChoiceComponent>();
            
            firstComponent?.Set(models[firstIndex], firstComponent.Index, firstComponent.ScrollListParent);
            secondComponent?.Set(models[secondIndex], secondComponent.Index, secondComponent.ScrollListParent);
            
            firstComponent?.Unfocused();
            secondComponent?.Unfocused();
        }
        finally
        {
            // Runs even for equal indexes or a throw, so the rows always repaint for the current
            // mode.
            UpdateMovingMode();
        }
    }

    public void UpdateMovingMode()
    {
        GetPool().ForEach(k => {
            (k as EditableChoiceComponent).UpdateMovingMode();
        });
        
        OnEntrance();
    }
}
