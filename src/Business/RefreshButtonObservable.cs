/*
 * Holds one shared, lazily created instance whose OnTopCoverChanged delegate passes a Button from
 * whoever raises it to any subscribers. The constructor stays public, so separate instances can
 * also be made.
 */
using System;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business
{
    public class RefreshButtonObservable
    {
        public RefreshButtonObservable(){ }
        private static RefreshButtonObservable _instance;
        private static object _lock = new object();

        public static RefreshButtonObservable Instance
        {
            get 
            {
                if (_instance == null) 
                {
                    lock (_lock) 
                    {
                        if (_instance == null)
                            _instance = new RefreshButtonObservable();
                    }
                }
                return _instance;
            }
        }

        public Action<Button> OnTopCoverChanged;
    }
}
