using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.MenuBar;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item of a slide panel, built from a menu bar item: its icon and label, and a click that
/// opens Popup when there is one, or else runs the item's action. Task and scan-error items show
/// their counters, refreshed once per second.
/// </summary>
public class SlideItemButtonComponent : MonoBehaviour
{
    #region public parameters
    public Text Label;
    public Image Icon;
    public Button Button;
    #endregion
    #region public properties
    public MenuBarItem Context { get; set; }
    public SlidePanelComponent Parent { get; set; }
    public Popup Popup { get; set; }
    #endregion
    #region private parameters
    private float _timerUpdateCheck;
    #endregion

    /// <summary>
    /// Context and Parent, and Popup when used, must be set before this runs.
    /// </summary>
    public virtual void Init()
    {
        Label.text = LocalizationComponent.TranslateText(Context.Label);
        if (!string.IsNullOrEmpty(Context.LogoResources))
        {
            StartCoroutine(SetSprite(Context.LogoResources));
        }

        if (Button != null)
        {
            Button.onClick.AddListener(OnClick);
        }

        // A popup item shows the popup's current value instead of its label.
        if (Popup != null)
        {
            Popup.SelectedValueChanged += OnPopupValueChanged;
            OnPopupValueChanged(Popup.SelectedKey);
        }
    }

    protected virtual void OnClick()
    {
        if (Popup != null)
        {
            Popup.Show();
        }
        else if (Context.OnClick != null)
        {
            Context.OnClick();
        }
    }

    private void OnPopupValueChanged(string key)
    {
        if (Popup.SelectedValue != null)
        {
            Label.text = LocalizationComponent.TranslateText(Popup.SelectedValue.ToString());
        }
    }

    private void Update()
    {
        if (Context == null || (Context.ItemType != MenuBarItemTypes.Tasks && Context.ItemType != MenuBarItemTypes.ScrapErrors))
        {
            return;
        }

        _timerUpdateCheck += Time.deltaTime;
        if (_timerUpdateCheck <= 1)
        {
            return;
        }
        _timerUpdateCheck = 0;

        if (Context.ItemType == MenuBarItemTypes.Tasks)
        {
            // A running internal scan counts as one more task.
            var count = ZappitiController.Instance.CurrentState.TaskCount + (ZappitiBusiness.Instance.InternalScan ? 1 : 0);
            Label.text = count > 0
                ? string.Format(LocalizationComponent.TranslateText("CrossBar.CurrentTasks"), count)
                : LocalizationComponent.TranslateText("CrossBar.NoTasks");
        }
        else
        {
            var errorCount = ZappitiController.Instance.MediaScasErrorCount;
            Label.text = errorCount > 0
                ? string.Format(LocalizationComponent.TranslateText("MainToScrap.Text"), errorCount)
                : LocalizationComponent.TranslateText("MainToScrap.Empty");
        }
    }

    /// <summary>
    /// The shared popup outlives this item, so the handler is removed with it.
    /// </summary>
    private void OnDestroy()
    {
        if (Popup != null)
        {
            Popup.SelectedValueChanged -= OnPopupValueChanged;
        }
    }

    private IEnumerator SetSprite(string iconName)
    {
        Sprite sprite = null;
        yield return ZappitiBusiness.Instance.GetSpriteFromBundle(iconName, s => sprite = s);
        if (sprite != null)
        {
            Icon.sprite = sprite;
            Icon.preserveAspect = true;
        }
    }
}
