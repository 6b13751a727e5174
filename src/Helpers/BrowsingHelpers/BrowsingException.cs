/*
 * Exception that carries a BrowsingError value, which BrowsingErrorMessage turns into a localized
 * text.
 */
using System;

namespace Assets.Scripts.Helpers.BrowsingHelpers
{
    public class BrowsingException : Exception
    {
        public BrowsingException(BrowsingError error)
        {
            BrowsingError = error;
        }

        public BrowsingError BrowsingError { get; set; }
    }
}
