/*
 * Kinds of timeout: no internet, cloud down, server down or sleeping, website.
 */
namespace Assets.Scripts.Business
{
    public enum TimeoutTypes
    {
        NoInternet,
        CloudDown,
        ServerDownOrSleeping,
        WebSite
    }

}
