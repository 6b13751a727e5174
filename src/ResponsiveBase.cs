/*
 * Base for components that lay themselves out per device. Subclasses implement Refresh and call
 * RefreshIfDeviceChanged, which refreshes only in the editor and only when the current device
 * changes.
 */
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.ScreenHelpers;
using UnityEngine;

public abstract class ResponsiveBase : MonoBehaviour
{
    private PhysicalDeviceType _currentDevice;

    public abstract void Refresh();

    public float ScreenSpaceFactor
    {
        get
        {
            // A diagonal of 0 gives 10, 7.5 gives 5.5, and 15 or more gives 1.
            return Mathf.Lerp(10, 1, Mathf.Min(1, ScreenHelper.CurrentDevice.Diagonal / 15));
        }
    }

    protected void RefreshIfDeviceChanged()
    {
        if (ApplicationHelper.IsRunningInEditor && ScreenHelper.CurrentDevice != _currentDevice)
        {
            _currentDevice = ScreenHelper.CurrentDevice;
            Refresh();
        }
    }
}
