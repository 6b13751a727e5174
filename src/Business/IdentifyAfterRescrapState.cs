/*
 * Holds one flag, initially false, that is set, queried and reset.
 */
namespace Assets.Scripts.Business
{
    public class IdentifyAfterRescrapState
    {
        private bool _identifyAfterRescrap;

        public void ResetState()
        {
            _identifyAfterRescrap = false;
        }

        public bool IdentifyNeeded()
        {
            return _identifyAfterRescrap;
        }

        public void SetIdentifyAfterRescrap()
        {
            _identifyAfterRescrap = true;
        }
    }
}
