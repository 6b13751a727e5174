using Assets.Scripts.Components;
using UnityEngine.UI;

/// <summary>
/// Slide panel item with an input field. Ending the edit goes to the item's OnEndEdit, and a
/// click on the row submits the text to its OnSubmit.
/// </summary>
public class SlideItemInputComponent : SlideItemButtonComponent
{
    public InputField ValueInput;

    public override void Init()
    {
        base.Init();
        ((Text)ValueInput.placeholder).text = LocalizationComponent.TranslateText(Context.Label);
        ValueInput.onEndEdit.AddListener(text =>
        {
            if (Context.OnEndEdit != null)
            {
                Context.OnEndEdit(text);
            }
        });
    }

    protected override void OnClick()
    {
        if (Context.OnSubmit != null)
        {
            Context.OnSubmit(ValueInput.text);
        }
    }
}
