/*
 * Auth step for offline use. It makes the cached collection and auth key the current ones, saves
 * the configuration, and reports no connect error. Its progress message names the cached
 * collection.
 */
using System.Collections;
using Assets.Scripts.Components;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class PrepareOfflineConnectionInfoAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            LoadOfflineCollection(context);
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return string.Format(LocalizationComponent.TranslateText("AuthView.CheckDatabase"),
                context.Configuration.CacheCollection);
        }

        public void LoadOfflineCollection(AuthSequenceContext context)
        {
            // Copies the cached values over the live ones. SaveConfiguration then persists them
            // before the sequence goes on.
            context.Configuration.LastCollectionUsed = context.Configuration.CacheCollection;
            context.Configuration.AuthKey = context.Configuration.CacheAuthKey;
            ZappitiBusiness.Instance.SaveConfiguration();
        }
    }
}
