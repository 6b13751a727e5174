/*
 * Holds the Location and USN values of one UPnP device notification.
 */
namespace Assets.Scripts.Business.Results
{
    public class UPnPDeviceNotificationResult {
    	public string Location { get; set; }
    	public string USN { get; set; }
    }
}
