/*
 * Auth step that reconciles the app and server versions reported by the alive check. DoWork asks
 * NetworkAnalyse whether the server version and the app version the server requires fit together.
 * It then either passes, offers an app update, offers a server update, or flags the server as
 * unreachable. Each branch writes its outcome to the context's CurrentConnectError through the
 * shared _context field, which the nested coroutines and popup callbacks also set. All waiting
 * runs as coroutines on the AuthSequence instance, and popups load from an asset bundle onto the
 * current application's canvas.
 */
using Assets.Scripts.Business.Results;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.Models.Popups;
using System;
using System.Collections;
using System.Linq;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Renvetec.Api.Common.UdpMessage;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class UpdateVersionAuthStep : IAuthStep
    {
        /// <summary>
        /// DoWork sets this first; each helper below reads and writes the connect error through it.
        /// </summary>
        AuthSequenceContext _context;

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            _context = context;

            var compatibility = NetworkAnalyse.IsCompatible(_context.IsAliveInformation.ServerVersion,
                _context.IsAliveInformation.UnityVersionRequired);
            switch (compatibility)
            {
                case Compatibility.Ok:
                    _context.CurrentConnectError = ConnectErrorEnum.None;
                    break;
                case Compatibility.UpdateUnityNeeded:
                    yield return AuthSequence.Instance.StartCoroutine(CheckUpdateUnity());
                    break;
                case Compatibility.UpdateServerNeeded:
                    yield return AuthSequence.Instance.StartCoroutine(CheckUpdateServer());
                    break;
                case Compatibility.NotReachable:
                // Unknown compatibility values are handled like an unreachable server.
                default:
                    _context.CurrentConnectError = ConnectErrorEnum.UnreachableServer;
                    break;
            }
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.UpdateVersions");
        }

        private IEnumerator CheckUpdateServer()
        {
            CheckVersionResult result = null;
            yield return AuthSequence.Instance.StartCoroutine(ZappitiClient.CheckVersion(r => { result = r; }));
            // Asks the user to update when the check returns null, when it reports an error while
            // an upgrade is possible, or when the configured runtime type differs from what
            // FirstOrDefault finds for it in the server's list. When no entry matches,
            // FirstOrDefault yields the enum default. A check with an error but no upgrade
            // available passes as None.
            if (result == null || (result.ErrorCode != ErrorCode.Success && result.CanUpgrade)
                ||
                _context.Configuration.ServerRuntimeType !=
                _context.IsAliveInformation.ServerConfiguration.ServerRuntimeTypes.FirstOrDefault(k =>
                    k == _context.Configuration.ServerRuntimeType))
            {
                yield return AuthSequence.Instance.StartCoroutine(AskServerUpdate());
            }
            else
            {
                _context.CurrentConnectError = ConnectErrorEnum.None;
            }
        }

        /// <summary>
        /// Finds an app version to move to, asks for a channel switch if that version is on another
        /// channel, then offers the update. A started update sets HasToStopSequence. A declined
        /// switch, or an update that does not start, sets UpdateUnityNeeded. No version list, or no
        /// acceptable version, sets UnableToFindUnityVersion.
        /// </summary>
        private IEnumerator CheckUpdateUnity()
        {
            var updateHelper = UpdateHelperFactory.Create();
            AvailableVersionResult availableVersions = null;

            yield return
                AuthSequence.Instance.StartCoroutine(updateHelper.GetAllVersions((k) => { availableVersions = k; }));

            if (availableVersions == null)
            {
                _context.CurrentConnectError = ConnectErrorEnum.UnableToFindUnityVersion;
                yield break;
            }

            var lastVersion = GetAcceptableNewVersion(_context.Configuration.VersionChannel, updateHelper,
                availableVersions, _context.IsAliveInformation);

            if (lastVersion == null)
            {
                _context.CurrentConnectError = ConnectErrorEnum.UnableToFindUnityVersion;
                yield break;
            }

            if (lastVersion.Channel != _context.Configuration.VersionChannel)
            {
                bool useThisVersion = false;

                yield return
                    AuthSequence.Instance.StartCoroutine(AskChannelSwitch(lastVersion.Channel,
                        r => { useThisVersion = r; }));

                // If the popup failed to load, AskChannelSwitch set Failed without calling back,
                // so this branch replaces that with UpdateUnityNeeded.
                if (useThisVersion == false)
                {
                    _context.CurrentConnectError = ConnectErrorEnum.UpdateUnityNeeded;
                    yield break;
                }

                // Stores the accepted channel in the helper before the update is offered.
                updateHelper.SetVersionChannel(lastVersion.Channel);
            }

            var isUpdateStarted = false;

            yield return AuthSequence.Instance.StartCoroutine(updateHelper.AskUpdateUnity(
              lastVersion,
              true,
              RootController.Instance.CurrentApplication.Canvas,
              b => { isUpdateStarted = b; }));

            if (!isUpdateStarted)
            {
                _context.CurrentConnectError = ConnectErrorEnum.UpdateUnityNeeded;
                yield break;
            }

            _context.CurrentConnectError = ConnectErrorEnum.HasToStopSequence;
        }

        /// <summary>
        /// Walks channels by increasing enum value, starting from the configured one. Returns the
        /// newest version of the first channel whose version string parses and is at least both the
        /// running version and the version the server requires. The upper limit is Stable, or
        /// Nightly for Nightly users and admins. The do-while tries the starting channel even when
        /// it lies above that limit. Returns null when no channel qualifies.
        /// </summary>
        private VersionInfo GetAcceptableNewVersion(VersionChannel channel, UpdateHelper updateHelper,
            AvailableVersionResult availableVersionResult, IsAliveResult isAlive)
        {
            VersionChannel latestChannel = VersionChannel.Stable;

            if (channel == VersionChannel.Nightly ||
                ZappitiBusiness.Instance.IsAdminUser)
                latestChannel = VersionChannel.Nightly;

            do
            {
                var lastVersion = updateHelper.GetLastVersion(channel, availableVersionResult);
                if (lastVersion == null)
                {
                    // A channel with no version moves on to the next enum value.
                    channel = channel + 1;
                    continue;
                }

                Version lastVersionVersion;
                Version mandatoryAppVersion;
                Version currentAppVersion;
                // System.Version needs at least major.minor, so a string such as "3" throws. A
                // failure in any of the three strings skips this channel.
                try
                {
                    lastVersionVersion = new System.Version(lastVersion.Version);
                    currentAppVersion = new Version(UnityVersion.Version);
                    mandatoryAppVersion = new Version(isAlive.UnityVersionRequired);
                }
                catch (Exception)
                {
                    channel = channel + 1;
                    continue;
                }

                // Example: with the app running 4.1.0 and 4.2.0 required, a latest version of
                // 4.1.5 is rejected because it is below the required version, while 4.2.3 would be
                // returned.
                if (lastVersionVersion < currentAppVersion || lastVersionVersion < mandatoryAppVersion)
                {
                    channel = channel + 1;
                    continue;
                }

                return lastVersion;
            } while (channel <= latestChannel);

            return null;
        }

        /// <summary>
        /// Shows a Yes/No popup naming the target channel and reports the answer through the
        /// callback. Closing the popup without a choice reports No.
        /// </summary>
        private IEnumerator AskChannelSwitch(VersionChannel channel, Action<bool> onAskChannelSwitchCompleted)
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            yield return
                AuthSequence.Instance.StartCoroutine(
                    Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup",
                        RootController.Instance.CurrentApplication.Canvas, (result) => confirmPop = result));

            // Without a popup the callback is never called, so the caller keeps its default
            // answer.
            if (confirmPop == null)
            {
                _context.CurrentConnectError = ConnectErrorEnum.Failed;
                yield break;
            }

            confirmPop.Init(new[]
            {
                new SimpleFlexibleAnswerModel
                {
                    AnswerValue = "Button.Yes",
                    DefaultSelected = true,
                    DestroyOnSelect = true,
                    OnSelected = () =>
                    {
                        onAskChannelSwitchCompleted(true);
                    }
                },
                new SimpleFlexibleAnswerModel
                {
                    AnswerValue = "Button.No",
                    DestroyOnSelect = true,
                    OnSelected = () =>
                    {
                        onAskChannelSwitchCompleted(false);
                    }
                }
            },
                "Connect.AskChannelSwitch",
                string.Format(LocalizationComponent.TranslateText("Connect.AskChannelSwitchDisclaimer"), channel),
                () => onAskChannelSwitchCompleted(false));

            // Keeps this coroutine alive until the popup closes, so the caller reads the answer
            // only afterwards.
            yield return AuthSequence.Instance.StartCoroutine(confirmPop.WaitForClose());
        }

        /// <summary>
        /// No is written straight into the connect error; Yes downloads the server update. If the
        /// popup cannot load, the error stays unchanged.
        /// </summary>
        private IEnumerator AskServerUpdate()
        {
            bool updateServer = false;
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            yield return
                AuthSequence.Instance.StartCoroutine(
                    Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup",
                        RootController.Instance.CurrentApplication.Canvas, (result) => confirmPop = result));

            if (confirmPop == null)
                yield break;

            confirmPop.Init(new[]
            {
                new SimpleFlexibleAnswerModel
                {
                    AnswerValue = "Button.Yes",
                    DefaultSelected = true,
                    DestroyOnSelect = true,
                    OnSelected = () => { updateServer = true; }
                },
                new SimpleFlexibleAnswerModel
                {
                    AnswerValue = "Button.No",
                    DestroyOnSelect = true,
                    OnSelected = () => { _context.CurrentConnectError = ConnectErrorEnum.UpdateServerNeeded; }
                }
            },
                "Connect.AskUpdateServer",
                "Connect.AskUpdateServerDisclaimer",
                () => { _context.CurrentConnectError = ConnectErrorEnum.UpdateServerNeeded; });

            yield return confirmPop.WaitForClose();

            // The download starts only after the popup has closed, and only if Yes was chosen.
            if (updateServer)
                yield return AuthSequence.Instance.StartCoroutine(StartServerDownload());
        }

        /// <summary>
        /// Downloads the server update and stops on Failed (UnableToUpdateServer) or UpdateError
        /// (UpdateNeedAdminRights). Any other outcome, a null result included, goes on to wait for
        /// the server to report the new version.
        /// </summary>
        private IEnumerator StartServerDownload()
        {
            DownloadVersionResult result = null;
            yield return
                AuthSequence.Instance.StartCoroutine(ZappitiClient.DownloadVersion(r => { result = r; }));

            if (result != null)
            {
                if (result.ErrorCode == ErrorCode.Failed || result.ErrorCode == ErrorCode.UpdateError)
                {
                    if (result != null && result.ErrorCode == ErrorCode.UpdateError)
                    {
                        _context.CurrentConnectError = ConnectErrorEnum.UpdateNeedAdminRights;
                        yield break;
                    }
                    else
                    {
                        _context.CurrentConnectError = ConnectErrorEnum.UnableToUpdateServer;
                        yield break;
                    }

                }
            }

            CheckVersionResult versionResult = null;
            yield return AuthSequence.Instance.StartCoroutine(ZappitiClient.CheckVersion(r => { versionResult = r; }));
            // Polls until a non-null, successful check says no further upgrade is possible, with 5
            // seconds between polls. The loop has no other exit.
            while (versionResult == null || (versionResult.ErrorCode != ErrorCode.Success || versionResult.CanUpgrade))
            {
                yield return AuthSequence.Instance.StartCoroutine(ZappitiClient.CheckVersion(r => { versionResult = r; }));
                yield return new WaitForSeconds(5);
            }

            // Set only once the version check above has passed.
            _context.CurrentConnectError = ConnectErrorEnum.GoToAutoConnect;
        }
    }
}
