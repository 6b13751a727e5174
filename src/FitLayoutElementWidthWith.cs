using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class FitLayoutElementWidthWith : MonoBehaviour {

    public RectTransform Source;
    public LayoutElement Dest;

    public float offset;

    // Use this for initialization
    void Start()
    {
 
    }

    // Update is called once per frame
    void Update()
    {
        if (Dest.minWidth + offset != Source.rect.width)
        {
            // Dest's minimum width follows Source's width plus offset. A flexibleWidth of 0 stops
            // it stretching further.
            Dest.minWidth = Source.rect.width + offset;
            Dest.flexibleWidth = 0;
        }
    }
}
