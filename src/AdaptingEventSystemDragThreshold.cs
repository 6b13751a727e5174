using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// EventSystem's drag threshold value is in pixel. Better to adjust it with physical measure (screen dpi).
/// This is done by adapting PixelDragThreshold automatically
/// The default value (for a "reference" resolution of 480x800) is 8.
/// </summary>
public class AdaptingEventSystemDragThreshold : MonoBehaviour
{
    private const float ReferencePixelDrag = 8;

    private void Start()
    {
        // Starts at the reference value of 8 pixels.
        UpdatePixelDrag(1);
    }

    public static void UpdatePixelDrag(float zoomFactor)
    {
        // Without an EventSystem it only warns, and the threshold stays unchanged.
        if (EventSystem.current == null)
        {
            Debug.LogWarning("Trying to set pixel drag for adapting to screen dpi, but there is no event system assigned to the script");
            return;
        }

        // For example, a zoomFactor of 1.5 gives 8 * 1.5 = 12 pixels.
        EventSystem.current.pixelDragThreshold = Mathf.RoundToInt(ReferencePixelDrag * zoomFactor);
    }
}
