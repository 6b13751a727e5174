/*
 * Handles messages from the iOS side, which arrive as string calls on a Unity component, and
 * forwards each to the application's controller or business singletons. Media ids arrive as GUID
 * strings and are resolved to buttons of the last menu component. Dismissing the player reopens
 * that media's view through a coroutine, and a play request starts playback for the listed button
 * types. When playback ends, the next episode is optionally launched before the child player
 * component is cancelled, while opened URLs pass straight to the business layer. IOSBridge itself
 * has no members.
 */
namespace Assets.Scripts.Framework.PluginIOS
{
    public class IOSBridge
    {
    }

    public class IOSMessageReceiverComponent : UnityEngine.MonoBehaviour
    {
        public void PlayerDismissed(string mediaId)
        {
            // new Guid throws a FormatException when mediaId is not a valid GUID string, so a
            // malformed id stops here before any lookup.
            System.Guid guid = new System.Guid(mediaId);
            Renvetec.Api.Common.Button buttonToOpen = Assets.Scripts.Controllers.Applications.ZappitiController.Instance.LastMenuComponent.GetButton(guid);

            // When the last menu has no button for this id, nothing is reopened.
            if (buttonToOpen != null)
            {
                StartCoroutine(PlayerDismissedCoroutine(buttonToOpen));
            }
        }

        public void PlaybackOver(string message)
        {
            Assets.Scripts.Components.Synopsis.SynopsisPlayerMediaComponent playerMedia = GetComponentInChildren<Assets.Scripts.Components.Synopsis.SynopsisPlayerMediaComponent>();

            // With the next-episode option on, the card of the played media's next episode comes
            // up as the overlay closes.
            if (Assets.Scripts.Business.ZappitiBusiness.Instance.Settings.NextEpisode)
            {
                Assets.Scripts.Controllers.Applications.ZappitiController.Instance.LaunchNextEpisode(playerMedia.Media.Id);
            }

            // Cancel runs whether or not the next episode was launched.
            playerMedia.Cancel();
        }

        public void OnOpenUrl(string url)
        {
            Assets.Scripts.Business.ZappitiBusiness.Instance.OnOpenUrl(url);
        }

        private System.Collections.IEnumerator PlayerDismissedCoroutine(Renvetec.Api.Common.Button buttonToOpen)
        {
            Assets.Scripts.Components.Synopsis.SynopsisComponent currentSynopsis = null;

            // A synopsis counts as current only when its object is the last entry in Menus;
            // otherwise (a menu on top) it stays null and survives the reopen below.
            if (Assets.Scripts.Controllers.Applications.ZappitiController.Instance.CurrentSynopsis != null && Assets.Scripts.Controllers.Applications.ZappitiController.Instance.CurrentSynopsis.gameObject == System.Linq.Enumerable.LastOrDefault(Assets.Scripts.Controllers.Applications.ZappitiController.Instance.Menus).gameObject)
            {
                currentSynopsis = Assets.Scripts.Controllers.Applications.ZappitiController.Instance.CurrentSynopsis;
            }

            // The dismissed media's own synopsis is already on top, so there is nothing to reopen.
            if (currentSynopsis != null && currentSynopsis.Media.Id == buttonToOpen.Id)
            {
                yield break;
            }

            // Waits until the media view is shown, so the previous synopsis is removed only after
            // its replacement is up.
            yield return Assets.Scripts.Controllers.Applications.ZappitiController.Instance.ShowMediaCoroutine(buttonToOpen, null);

            if (currentSynopsis != null)
            {
                currentSynopsis.DestroyMe();
            }
        }

        public void PlayMedia(string mediaId)
        {
            // The work runs as a coroutine on this component, so it stops if the component's
            // GameObject is deactivated or destroyed.
            StartCoroutine(PlayMediaCoroutine(mediaId));
        }

        private System.Collections.IEnumerator PlayMediaCoroutine(string mediaId)
        {
            System.Guid guid = new System.Guid(mediaId);
            Renvetec.Api.Common.Button buttonToOpen = Assets.Scripts.Controllers.Applications.ZappitiController.Instance.LastMenuComponent.GetButton(guid);

            if (buttonToOpen == null)
            {
                yield break;
            }

            // Only media-type buttons (a menu's movies and episodes among them) start playback;
            // any other type ends the coroutine without playing.
            switch (buttonToOpen.Type)
            {
                case Renvetec.Api.Common.ButtonType.Media:
                case Renvetec.Api.Common.ButtonType.Movie:
                case Renvetec.Api.Common.ButtonType.Episode:
                case Renvetec.Api.Common.ButtonType.MediaSynopsis:
                case Renvetec.Api.Common.ButtonType.MoviesPage:
                    {
                        break;
                    }

                default:
                    {
                        yield break;
                    }
            }

            // Reached only through the break in the listed cases above.
            Assets.Scripts.Controllers.Applications.ZappitiController.Instance.PlaySelected(buttonToOpen);
        }
    }
}
