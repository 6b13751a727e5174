/*
 * Maps each theme key to its base theme name, so layout variants such as "Default6x2" resolve to
 * "Default".
 */
using System.Collections.Generic;

namespace Assets.Scripts.Business
{
    public static class ListTheme
    {
        #region fields

        public static readonly Dictionary<string, string> Themes;

        #endregion

        #region ctors

        static ListTheme()
        {
            Themes = new Dictionary<string, string>
                     {
                         {"Default", "Default"},
                         {"Default6x2", "Default"},
                         {"Silver", "Silver"},
                         {"Silver7x3", "Silver"},
                         {"Theme_Aurora", "Aurora"}
                     };
        }

        #endregion
    }
}
