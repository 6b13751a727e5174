/*
 * Holds one shared, lazily created instance whose OnPreviousMenuFocused delegate carries a
 * MenuComponent from whoever raises it to any subscribers.
 */
using System;
using Assets.Scripts.Components.Menu;

namespace Assets.Scripts.Business
{
    public class MenuObservable
    {
        public MenuObservable(){ }
        private static MenuObservable _instance;
        private static object _lock = new object();

        public static MenuObservable Instance
        {
            get 
            {
                // The null test is repeated inside the lock, so two threads racing here still
                // create only one instance.
                if (_instance == null) 
                {
                    lock (_lock) 
                    {
                        if (_instance == null)
                            _instance = new MenuObservable();
                    }
                }
                return _instance;
            }
        }

        public Action<MenuComponent> OnPreviousMenuFocused;
    }
}
