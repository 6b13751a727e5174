/*
 * Collects localized browsing error texts in a shared static set and shows them together as one
 * error notification. Callers pass codes, enum values or exceptions to the
 * PrepareErrorMessageIfNeeded overloads. A string code is parsed to an int, and an int that names
 * an enum member becomes that member, before each is turned into a text. DisplayAllErrorMessages
 * joins the queued texts with newlines, shows them and empties the set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components;

namespace Assets.Scripts.Helpers.BrowsingHelpers
{
    public static class BrowsingErrorMessage
    {
        /// <summary>
        /// Process-wide set, so identical texts queued from several failures collapse into one line
        /// of the notification.
        /// </summary>
        private static readonly HashSet<string> ErrorMessages = new HashSet<string>();

        public static void DisplayAllErrorMessages()
        {
            // With nothing queued, no empty notification is shown.
            if (!ErrorMessages.Any())
            {
                return;
            }

            NotifierHelper.Show(string.Join(Environment.NewLine, ErrorMessages.ToArray()),
         NotificationType.Error);
            // Emptied after showing so the next batch starts fresh.
            ErrorMessages.Clear();
        }

        public static void ClearErrorMessages()
        {
            ErrorMessages.Clear();
        }

        public static void PrepareErrorMessageIfNeeded(string errorCode)
        {
            // A non-numeric code such as "abc" is passed on as -1 and then goes through the int
            // overload's enum check.
            if (int.TryParse(errorCode, out int errorInt))
            {
                PrepareErrorMessageIfNeeded(errorInt);
            }
            else
            {
                PrepareErrorMessageIfNeeded(-1);
            }
        }

        public static void PrepareErrorMessageIfNeeded(int errorCode)
        {
            // Numbers that are not enum members get the generic unknown text with the number
            // appended, e.g. 999 gives that text followed by " (999)".
            if (Enum.IsDefined(typeof(BrowsingError), errorCode))
            {
                PrepareErrorMessageIfNeeded((BrowsingError) errorCode);
            }
            else
            {
                string error
             = string.Format(LocalizationComponent.TranslateText("BrowsingError.Unknow") + " ({0})", errorCode);
                ErrorMessages.Add(error);
            }
        }

        public static void PrepareErrorMessageIfNeeded(BrowsingError answer)
        {
            // The translation key is "BrowsingError." plus the member's name, so renaming a member
            // changes which text is looked up.
            string error
         = LocalizationComponent.TranslateText("BrowsingError." + answer);
            ErrorMessages.Add(error);
        }

        public static void PrepareErrorMessageIfNeeded(Win32Exception exception)
        {
            if (exception == null)
            {
                return;
            }

            // Leading and trailing line breaks are stripped so the joined notification has no
            // blank lines.
            ErrorMessages.Add(exception.Message.Trim('\r', '\n'));
        }

        public static void PrepareErrorMessageIfNeeded(Exception exception)
        {
            if (exception == null)
            {
                return;
            }

            // Win32 errors keep their system text, browsing exceptions map through their enum
            // value, and anything else gets the unknown text with the exception's ToString
            // appended.
            if (exception is Win32Exception win32Exception)
            {
                PrepareErrorMessageIfNeeded(win32Exception);
            }
            else if (exception is BrowsingException browsingException)
            {
                PrepareErrorMessageIfNeeded(browsingException.BrowsingError);
            }
            else
            {
                string error
             = string.Format(LocalizationComponent.TranslateText("BrowsingError.Unknow") + " ({0})", exception);
                ErrorMessages.Add(error);
            }
        }
    }
}
