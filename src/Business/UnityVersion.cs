/*
 * Version strings that NetworkAnalyse.IsCompatible compares against the versions a server reports.
 */
using UnityEngine;

namespace Assets.Scripts.Business
{
    public static class UnityVersion
    {
        public static readonly string Version = "4.27.278";
        public static readonly string ServerVersionRequired = "4.27.276";
    }
}
