/*
 * Player model names as string constants, some short codes and some spaced display names; being
 * const, their values are compiled into every caller that uses them.
 */
namespace Assets.Scripts.Business
{
    static class RenvetecPlayerModels
    {
        public const string ZAP005 = "ZAP005";
        public const string ZAP006 = "ZAP006";
        public const string ZAP007 = "ZAP007";
        public const string Renvetec = "Renvetec";
        public const string Renvetec4KHDR = "Renvetec 4K HDR";
        public const string RenvetecPlayerNeo = "Renvetec Player Neo";
        public const string RenvetecPlayerReference = "Renvetec Player Reference";
        public const string RenvetecPlayerSignature = "Renvetec Player Signature";
    }
}
