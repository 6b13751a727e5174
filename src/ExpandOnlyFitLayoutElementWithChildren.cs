/*
 * Every frame, including in the editor, raises the sibling LayoutElement's min and preferred width
 * and height to the largest value among its direct RectTransform children, for each enabled flag.
 * The values only grow.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ExpandOnlyFitLayoutElementWithChildren : UIBehaviour
{
    private LayoutElement _layoutElement;
    public bool SetMinWidth;
    public bool SetMinHeight;
    public bool SetPreferedWidth;
    public bool SetPreferedHeight;
    // Update is called once per frame
    void Update()
    {
        var rectTransforms = transform.OfType<RectTransform>().ToArray();

        if (_layoutElement == null)
        {
            _layoutElement = GetComponent<LayoutElement>();
            if (_layoutElement == null)
            {
                return;
            }
        }
        if (SetMinWidth)
        {
            // Mathf.Max keeps the current value as a floor. For example, with children at 40 and
            // 60 and a current 50, the result is 60, and it stays 60 even if the children later
            // shrink to 30.
            _layoutElement.minWidth = Mathf.Max(rectTransforms.Max(k => LayoutUtility.GetMinWidth(k)), _layoutElement.minWidth);
        }

        if (SetMinHeight)
        {
            _layoutElement.minHeight = Mathf.Max(rectTransforms.Max(k => LayoutUtility.GetMinHeight(k)), _layoutElement.minHeight);
        }
        
        if (SetPreferedWidth)
        {
            _layoutElement.preferredWidth = Mathf.Max(rectTransforms.Max(k => LayoutUtility.GetPreferredWidth(k)), _layoutElement.preferredWidth);
        }

        if (SetPreferedHeight)
        {
            _layoutElement.preferredHeight = Mathf.Max(rectTransforms.Max(k => LayoutUtility.GetPreferredHeight(k)), _layoutElement.preferredHeight);
        }
    }
}
