/*
 * Drives the update flow shared by platform updaters. CheckUpdateCoroutine refreshes the stored
 * release channel from the server and fetches all published versions. GetLastVersion picks the
 * newest one that channel allows, and if it is newer than the running build, AskUpdateUnity shows
 * a popup. Choosing to update hands the version to the root controller's update controller.
 * StartUpdate empties the update folder, downloads the package on a worker thread and passes the
 * file to the subclass's Install. The cancel flag and the static session-ignore flag are the state
 * these coroutines share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Popups;
using Assets.Scripts.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Helpers.UpdateHelpers
{
	public abstract class UpdateHelper
	{
		/// <summary>
		/// CancelDownload sets this, and StartUpdate's download loop polls it each frame; the loop
		/// clears it after a cancel so the next download is not stopped at once.
		/// </summary>
		private bool _cancel;
		private const string BaseDownloadUrl = "https://downloads.example/download/";

		public abstract void Install(string installerPackage);
		public virtual string GetUpdateLocation()
		{
			return BusinessPath.UpdatesPath;
		}

		public abstract string GetPackageName(VersionInfo version);

		protected abstract string UpdateBody { get; }
		public abstract string Application { get; }
		protected abstract string Platform { get; }
		/// <summary>
		/// Static, so a Later answer silences optional checks for every helper instance until the
		/// process ends.
		/// </summary>
		private static bool IgnoreUpdateThisSession { get; set; }

		/// <summary>
		/// Compares numerically by component, e.g. 1.2 against 1.10 gives -1. Returns null when
		/// either string is null or not a valid version.
		/// </summary>
		public int? CompareVersion(string first, string second)
		{
			try
			{
				Version firstVersion = new Version(first);
				Version secondVersion = new Version(second);

				if (firstVersion == secondVersion) { return 0; }
				if (firstVersion < secondVersion) { return -1; }
				if (firstVersion > secondVersion) { return 1; }
			}
			catch { }
			return null;
		}


		protected virtual IEnumerator UpdateVersionChannelFromServer()
		{
			VersionChannelResult versionChannelResult = null;

			yield return RootController.Instance.StartCoroutine(RenvetecCloudClient.VersionChannel(Application, result => versionChannelResult = result));

			// If the server gives no result, the locally saved channel is kept unchanged.
			if (versionChannelResult != null)
			{
				ZappitiBusiness.Instance.Configuration.VersionChannel = versionChannelResult.Channel;

				ZappitiBusiness.Instance.SaveConfiguration();
			}
		}

		private string UpdateTitle
		{
			get { return LocalizationComponent.TranslateText("Update.NewReleaseAvailable"); }
		}
		public bool IsUpdateRunning { get; private set; }


		public IEnumerator GetAllVersions(Action<AvailableVersionResult> onGetAllVersions)
		{
			AvailableVersionResult allVersions = null;

			yield return RootController.Instance.StartCoroutine(RenvetecCloudClient.GetAvailableVersions(Application, Platform, k => allVersions = k));
			// On failure the callback is never called, so the caller's variable stays null.
			if (allVersions == null)
				yield break;

			if(onGetAllVersions != null)
				onGetAllVersions(allVersions);

		}

		public VersionInfo GetLastVersion(VersionChannel channel, AvailableVersionResult availableVersionResult)
		{
			if (availableVersionResult == null || availableVersionResult.Versions == null)
				return null;
			// Every version string is parsed before filtering, so one malformed entry throws here.
			// Ordering by Version rather than by string makes 1.10 beat 1.9. Entries whose Channel
			// value exceeds the given channel are excluded, and null is returned when none remain.
			return availableVersionResult.Versions
				.Select(k => new { k, version = new Version(k.Version) })
				.Where(k => k.k.Channel <= channel)
				.OrderByDescending(k => k.version)
				.Select(k => k.k)
				.FirstOrDefault();
		}

		public IEnumerator CheckUpdateCoroutine(UnityEngine.GameObject canvas, bool canIgnore)
		{
			// A false canIgnore bypasses the offline, session-ignore and ignored-version checks;
			// the behaviour-mode check below still applies.
			if (!ZappitiBusiness.Instance.IsInternetActive && canIgnore)
				yield break;

			if (IgnoreUpdateThisSession && canIgnore)
				yield break;

			if (ZappitiBusiness.Instance.CurrentBehaviour == RenvetecBehaviourModeEnum.Integrator || ZappitiBusiness.Instance.CurrentBehaviour == RenvetecBehaviourModeEnum.ReadOnly)
				yield break;

			Debug.Log("CheckMinimumUpdateCoroutine");

			// The channel is refreshed first so GetLastVersion filters by the server's current
			// setting.
			yield return RootController.Instance.StartCoroutine(UpdateVersionChannelFromServer());

			AvailableVersionResult availableVersionResult = null;
			yield return RootController.Instance.StartCoroutine(GetAllVersions(k => availableVersionResult = k));
			VersionInfo availableVersion = GetLastVersion(ZappitiBusiness.Instance.Configuration.VersionChannel, availableVersionResult);

			Version currentVersion;
			Version minimumVersion;
			// When no version was found, reading availableVersion.Version throws and the catch
			// ends the check quietly; a malformed current version string ends it the same way.
			try
			{
				var currentVersionString = UnityVersion.Version;
				var availableVersionString = availableVersion;

				Debug.Log("currentVersionString : " + currentVersionString);
				Debug.Log("availableVersionString : " + availableVersionString);

				currentVersion = new Version(currentVersionString);
				// minimumVersion holds the newest available release picked above.
				minimumVersion = new Version(availableVersion.Version);

				Debug.Log("currentVersion : " + currentVersion);
				Debug.Log("availableVersion : " + minimumVersion);
			}
			catch (Exception e)
			{
				Debug.Log("Unable to update : " + e);
				yield break;
			}

			if (ZappitiBusiness.Instance.Configuration.IgnoreVersion != null & canIgnore)
			{
				var ignoreVersion = new Version(ZappitiBusiness.Instance.Configuration.IgnoreVersion);

				// E.g. an ignored 2.1 with a newest 2.1 stays silent, while 2.2 prompts again.
				if (minimumVersion <= ignoreVersion)
					yield break;
			}

            // Only a strictly newer release prompts, and the prompt raised here is always the
            // optional kind.
            if (currentVersion < minimumVersion)
			{
				Debug.Log("UpdateMe !");
				yield return RootController.Instance.StartCoroutine(AskUpdateUnity(availableVersion, false, canvas, null));
			}
		}

		/// <summary>
		/// onResult is only ever called with true, from the update answer; the other answers do not
		/// call it.
		/// </summary>
		public IEnumerator AskUpdateUnity(VersionInfo version, bool isMandatory, UnityEngine.GameObject canvas, Action<bool> onResult = null)
		{
			SimpleFlexibleQuestionPopupComponent confirmPop = null;
			yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup", canvas, result => confirmPop = result));

			if (confirmPop == null)
				yield break;

			var navigationHelper = confirmPop.GetComponent<ViewComponent>();
			navigationHelper.HideMenus = true;
			navigationHelper.HideContextualMenuOnHideMenu = false;
			navigationHelper.ForbidScreenSaver = true;

			var answers = new List<SimpleFlexibleAnswerModel>();
			answers.Add(new SimpleFlexibleAnswerModel
			{
				DefaultSelected = true,
				OnSelected = () =>
				{
					if (onResult != null)
						onResult(true);
					RootController.Instance.InstanciateUpdateController(version);
				},
				AnswerValue = "Update.NowButton"
			});

			// A mandatory prompt offers only Cancel besides updating, with no way to postpone or
			// skip the version.
			if (isMandatory)
			{
				answers.Add(new SimpleFlexibleAnswerModel
				{
					AnswerValue = "Button.Cancel"
				});
			}
			else
			{
				// Later only sets the static flag, so it lasts for this session. Ignore persists
				// the version, so later checks with canIgnore skip it and anything older.
				answers.Add(new SimpleFlexibleAnswerModel 
				{
					OnSelected = () => IgnoreUpdateThisSession = true, 
					AnswerValue = "Update.Later"
				});

				answers.Add(new SimpleFlexibleAnswerModel
				{
					OnSelected = () => ZappitiBusiness.Instance.IgnoreVersion(version),
					AnswerValue = "Update.Ignore"
				});
			}

			confirmPop.Init(answers.ToArray(), UpdateTitle, UpdateBody, confirmPop.DestroyThis);

			// The coroutine ends only after the popup closes, so callers that yield on it wait for
			// the answer.
			yield return RootController.Instance.StartCoroutine(confirmPop.WaitForClose());
		}

		public IEnumerator StartUpdate(VersionInfo version, TaskItemModel itemModel, UnityEngine.GameObject canvas)
		{
			var path = GetUpdateLocation();
			var name = GetPackageName(version);
			var installerPath = Path.Combine(path, name);

			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);

			// Old files are cleared first; a file that cannot be deleted is logged and left in
			// place.
			foreach (var file in Directory.GetFiles(path))
			{
				try
				{
					File.Delete(file);
				}
				catch (Exception ex)
				{
					Debug.LogError("Un fichier n'a pas pu etre supprimé (" + file + ") : " + ex.Message);
				}
			}

			// If an old installer survived the deletion, the update stops with an error rather
			// than overwrite it.
			if (File.Exists(installerPath))
			{
                NotifierHelper.Show(new NotificationEntity { Message = "Update.ErrorAlreadyInstallerFile", Type = NotificationType.Error });
                yield break;
            }
				

			var url = BaseDownloadUrl + name;
			WebRequestHelper webRequest = null;
			byte[] response = null;

			// The blocking download runs on a worker thread. Its progress events set the task
			// model's maximum and current byte counts from that thread.
			var thread = new ThreadedMethod(() =>
			{
				webRequest = new WebRequestHelper();
				webRequest.OnStart += l => itemModel.ValueMax = (int)l;
				webRequest.OnProgress += l => itemModel.ValueActuel = (int)l;

				response = webRequest.GetData(url, null);
			});
			thread.OnAbort = () =>
			{
				if (webRequest != null)
					webRequest.Abort();
			};

			// Each frame advances the thread waiter once; the loop ends when the thread finishes
			// or a cancel is requested.
			var getter = thread.WaitThreadOver();
			while (getter.MoveNext() && !_cancel)
				yield return null;

			if (_cancel)
			{
				// The flag is cleared before leaving so a later StartUpdate can run; OnAbort, set
				// above, aborts the web request if one was created.
				_cancel = false;
				thread.Abort();
				yield break;
			}

			// GetData returns null on any response failure, which leads to the download error
			// popup instead of an install.
			if (response == null)
			{
				yield return RootController.Instance.StartCoroutine(DealWithError(canvas));
				yield break;
			}

			// The installer is written only after the whole response is in memory, so Install
			// always receives a complete file.
			File.WriteAllBytes(installerPath, response);

			Install(installerPath);
		}

		private IEnumerator DealWithError(UnityEngine.GameObject canvas)
		{
			SimpleFlexibleQuestionPopupComponent confirmPop = null;

			yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup", canvas, result => confirmPop = result));

			if (confirmPop == null)
				yield break;

			confirmPop.GetComponent<ViewComponent>().HideMenus = true;
			confirmPop.GetComponent<ViewComponent>().HideContextualMenuOnHideMenu = false;

			// The error popup offers only a Cancel answer, so the user can only dismiss it.
			var answers = new List<SimpleFlexibleAnswerModel>();
			answers.Add(new SimpleFlexibleAnswerModel
			{
				DefaultSelected = true,
				DestroyOnSelect = true,
				AnswerValue = "Button.Cancel"
			});

			var title = LocalizationComponent.TranslateText("Update.ErrorDownloadInstallerTitle");
			var content = LocalizationComponent.TranslateText("Update.ErrorDownloadInstaller");

			confirmPop.Init(answers.ToArray(), title, content, confirmPop.DestroyThis);

			yield return RootController.Instance.StartCoroutine(confirmPop.WaitForClose());
		}

		public void CancelDownload()
		{
			_cancel = true;
		}

		/// <summary>
		/// True when the session flag is set or the stored ignored version is newer than the
		/// installed build; e.g. an ignored 2.1 over an installed 2.0 gives true.
		/// </summary>
		public static bool IsUpdateAvailable()
		{
			bool updateUnityAvailable = false;
			if (!String.IsNullOrEmpty(ZappitiBusiness.Instance.Configuration.IgnoreVersion))
			{
				Version ignoreVersion = new Version(ZappitiBusiness.Instance.Configuration.IgnoreVersion);
				Version installedVersion = new Version(UnityVersion.Version);
				updateUnityAvailable = ignoreVersion > installedVersion;
			}
			return IgnoreUpdateThisSession || updateUnityAvailable;
		}

		public void SetVersionChannel(string key)
		{
			// Enum.Parse throws for unknown names; the keys from GetAvailableUpdateChannels are
			// enum names, so they parse back.
			VersionChannel channel = (VersionChannel)Enum.Parse(typeof(VersionChannel), key);
			SetVersionChannel(channel);
		}

		public void SetVersionChannel(VersionChannel channel)
		{
			// The server call is started without waiting and without a callback, so the local
			// setting is saved whatever the server answers.
			RootController.Instance.StartCoroutine(RenvetecCloudClient.SetVersionChannel(Application, channel, null));

			ZappitiBusiness.Instance.Configuration.VersionChannel = channel;

			ZappitiBusiness.Instance.SaveConfiguration();
		}

		public void InitChooseChannelSourcePopUp(Popup popup)
		{
			var keys = GetAvailableUpdateChannels();
			popup.Fill(keys, "Update.UpdateChannel");
			popup.gameObject.SetActive(true);
			VersionChannel currentVersion = ZappitiBusiness.Instance.Configuration.VersionChannel;
			// The current channel is preselected by its enum name, which matches the keys filled
			// above.
			popup.SetSelectedKey(currentVersion.ToString(), false);
		}

		public Dictionary<string, object> GetAvailableUpdateChannels()
		{
			var keys = new Dictionary<string, object>();
			// Keys are enum names and values are translated labels; e.g. Stable maps to the text
			// for Update.StableChannel.
			keys.Add(VersionChannel.Stable.ToString(), LocalizationComponent.TranslateText(string.Format("Update.{0}Channel", VersionChannel.Stable)));
			keys.Add(VersionChannel.Beta.ToString(), LocalizationComponent.TranslateText(string.Format("Update.{0}Channel", VersionChannel.Beta)));
			return keys;
		}
	}
}
