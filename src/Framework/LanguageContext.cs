/*
 * Keeps one process-wide active UI culture and its translation dictionary, and raises
 * PropertyChanged when either changes. Setting Culture looks up the registered dictionary for the
 * new culture and switches the current thread's UI culture. It then loads the dictionary and
 * publishes it, so listeners receive the Dictionary change before the Culture change.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace Assets.Scripts.Framework
{
    public sealed class LanguageContext : INotifyPropertyChanged
    {
        public static readonly LanguageContext Instance = new LanguageContext();

        private CultureInfo _cultureInfo;
        private LanguageDictionary _dictionary;

        #region Properties
        public CultureInfo Culture
        {
            // Until the culture is set, reading it caches the thread's current UI culture; no
            // dictionary is loaded on this path.
            get { return _cultureInfo ?? (_cultureInfo = CultureInfo.CurrentUICulture); }
            set
            {
                // Null means "use the current UI culture". Assigning the culture already held
                // returns early, with no reload and no event.
                if (value == null)
                    value = CultureInfo.CurrentUICulture;

                if (Equals(value, _cultureInfo))
                    return;

                _cultureInfo = value;

                var dictionary = LanguageDictionary.GetDictionary(_cultureInfo);
                Thread.CurrentThread.CurrentUICulture = _cultureInfo;
                dictionary.Load();
                Dictionary = dictionary;
                RaisePropertyChanged("Culture");
            }
        }

        public LanguageDictionary Dictionary
        {
            get { return _dictionary; }
            set
            {
                // Null is ignored, so Dictionary stays null until the Culture setter first runs
                // with a new culture.
                if (value == null || value == _dictionary)
                    return;

                _dictionary = value;
                RaisePropertyChanged("Dictionary");
            }
        }
        #endregion

        private LanguageContext()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
    }
}
