/*
 * Colors a top banner category button's border and background images. SetColors paints both the
 * same, and SetBorderColorToBackgroundColor copies the current background color onto the border.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopBannerCategoryButtonComponent : MonoBehaviour
{
    [SerializeField] private Image _border;
    [SerializeField] private Image _background;
    
    public void SetBackgroundColor(Color color)
    {
        _background.color = color;
    }

    public void SetBorderColor(Color color)
    {
        _border.color = color;
    }
    
    public void SetColors(Color color)
    {
        SetBorderColor(color);
        SetBackgroundColor(color);
    }

    public void SetBorderColorToBackgroundColor()
    {
        SetBorderColor(_background.color);
    }
}
