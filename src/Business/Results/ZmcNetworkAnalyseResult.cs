/*
 * Holds the friendly name, IP address and model name from one network analysis result.
 */
namespace Assets.Scripts.Business.Results
{
   public class ZmcNetworkAnalyseResult {

    public string FriendlyName { get; set; }

    public string IpAdress { get; set; }

    public string ModelName { get; set; }
    }
}
