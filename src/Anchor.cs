using System;
using UnityEngine;
using UnityEngine.UI;

public enum AnchorType
{
    Left,
    Right,
    Top,
    Bottom
}

/// <summary>
/// Every frame, including in edit mode, places this rect beside Target, offset by Margin.
/// </summary>
[ExecuteInEditMode]
public class Anchor : MonoBehaviour
{
    public AnchorType AnchorType;
    public RectTransform Target;

    private RectTransform _rectTransform;
    private LayoutElement _layoutElement;

    public Vector2 Margin;

    // Use this for initialization
    void Start()
    {
        // LateUpdate relies on this being set here.
        _rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void LateUpdate()
    {
        // Anchors are forced to the top-left and the size is set to the preferred layout size
        // before positioning.
        _rectTransform.anchorMin = new Vector2(0, 1);
        _rectTransform.anchorMax = new Vector2(0, 1);
        _rectTransform.sizeDelta = new Vector2(LayoutUtility.GetPreferredWidth(_rectTransform), LayoutUtility.GetPreferredHeight(_rectTransform));

        // Without a Target, only the anchors and size are updated.
        if (Target == null)
            return;

        switch (AnchorType)
        {
            case AnchorType.Left :
                // Left and Top shift by this rect's own size, while Right and Bottom shift by
                // Target's size. For example, a Target at y = -50 with height 30 puts Bottom at y
                // = -80 plus Margin.y.
                _rectTransform.anchoredPosition = Margin + new Vector2(Target.anchoredPosition.x - _rectTransform.sizeDelta.x, Target.anchoredPosition.y);
                break;
            case AnchorType.Right :
                _rectTransform.anchoredPosition = Margin + new Vector2(Target.anchoredPosition.x + Target.sizeDelta.x, Target.anchoredPosition.y);
                break;

            case AnchorType.Top:
                _rectTransform.anchoredPosition = Margin + new Vector2(Target.anchoredPosition.x, Target.anchoredPosition.y + _rectTransform.sizeDelta.y);
                break;
            case AnchorType.Bottom:
                _rectTransform.anchoredPosition = Margin + new Vector2(Target.anchoredPosition.x, Target.anchoredPosition.y - Target.sizeDelta.y);
                break;
                default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
