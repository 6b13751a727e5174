/*
 * Auth step that takes the collection chosen in the connect component and, if it is not yet
 * initialized, asks the server to initialize its database by alias. A failed or missing result
 * marks InitDatabaseFailed. On success the collection's Type is set to Initialized before the step
 * reports None.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Components.Auth;
using System.Collections;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class InitDatabaseAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            // The selection is read from the connect component on each run and stored on the
            // context.
            context.SelectedManualCollection = AuthSequence.Instance.ConnectComponent.SelectedCollection;
            var selectedCollection = context.SelectedManualCollection;
            // A null collection or one already on the server (Initialized) skips initialisation,
            // and the step still reports success.
            if (selectedCollection != null && selectedCollection.Type != CollectionInitType.Initialized)
            {
                InitDatabaseResult initDatabaseResult = null;
                yield return AuthSequence.Instance.StartCoroutine(ZappitiClient.InitDatabase(selectedCollection.Alias, r =>
                {
                    initDatabaseResult = r;
                }));

                if (initDatabaseResult == null || initDatabaseResult.ErrorCode != ErrorCode.Success)
                {
                    context.CurrentConnectError = ConnectErrorEnum.InitDatabaseFailed;
                    yield break;
                }

                context.SelectedManualCollection.Type = CollectionInitType.Initialized;
            }

            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.InitDatabase");
        }
    }
}
