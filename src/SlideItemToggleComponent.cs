using UnityEngine.UI;

/// <summary>
/// Slide panel item with a toggle; a change of the toggle, or a click on the row, goes to the
/// item's OnToggleValueChange.
/// </summary>
public class SlideItemToggleComponent : SlideItemButtonComponent
{
    public Toggle ValueToggle;

    /// <summary>
    /// The panel sets ValueToggle.isOn before this runs, so that first value is not reported.
    /// </summary>
    public override void Init()
    {
        base.Init();
        ValueToggle.onValueChanged.AddListener(isOn =>
        {
            if (Context.OnToggleValueChange != null)
            {
                Context.OnToggleValueChange(isOn);
            }
        });
    }

    protected override void OnClick()
    {
        ValueToggle.isOn = !ValueToggle.isOn;
    }
}
