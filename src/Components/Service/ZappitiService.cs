/*
 * Implements the HTTP API: each `On` overload answers one request type routed by
 * `AbstractService`. `Start` runs `Init`, and `Update` drains the coroutine queue every frame,
 * which is what lets handlers blocked in `StartCoroutineAndWait` resume. Nearly every handler
 * first validates the API key through `CheckApiKey`. Back-end calls are either pumped inline with
 * `MoveNext` on the handler's thread or queued to the main loop and awaited. The video-start
 * handlers stop any different playback, mount the media path, record the last played media and
 * queue native playback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Assets.Scripts.API;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Business.Services.StartVideo;
using Assets.Scripts.Controllers;
using Renvetec.Api.Common.Results;
using System.IO;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.Helpers.PlayerHelpers;
using AbstractPathHelper = Assets.Scripts.Helpers.PathHelpers.AbstractPathHelper;
using PictureResult = Assets.Scripts.API.PictureResult;
using IsAliveResult = Assets.Scripts.API.IsAliveResult;
using MediaResult = Renvetec.Api.Common.Results.MediaResult;
using MenuResult = Assets.Scripts.API.MenuResult;

namespace Assets.Scripts.Components.Service
{
	internal partial class ZappitiService : AbstractService
	{
		/// <summary>
		/// Static cache of API keys that passed the remote check, shared by all instances; only
		/// successful lookups are stored, so an unknown or failed key is checked remotely again on
		/// every request.
		/// </summary>
		private static readonly IDictionary<Guid, CheckThirdPartyResult> ThirdParties = new Dictionary<Guid, CheckThirdPartyResult>();

		private Action<bool> _onPause;

		private void Start()
		{
			// Assigned here, so a pause notification arriving before `Start` is skipped by the
			// null check in `OnApplicationPause`.
			_onPause = paused => { StartVideoService.UnityIsPaused = paused; };
			StartCoroutine(Init());
		}

		private void Update()
		{
			// Runs every frame; without it, any handler waiting in `StartCoroutineAndWait` would
			// block forever.
			StartCoroutinesInQueue();
		}

		private void OnApplicationPause(bool paused)
		{
			if (_onPause != null)
				_onPause(paused);
		}

		private ErrorCode CheckApiKey(Guid apikey)
		{
			if (!ThirdParties.ContainsKey(apikey))
			{
				CheckThirdPartyResult result = null;
				// Waits for the cloud check on the main loop. For example, an unknown key answered
				// with Success and `IsAllowed` is cached and yields `None`, while a remote failure
				// leaves it uncached and yields `BadApiKey`.
				StartCoroutineAndWait(
					RenvetecCloudClient.CheckThirdParty(apikey, r => result = r));

				if (result != null && result.ErrorCode == Renvetec.Api.Common.ErrorCode.Success)
					ThirdParties.Add(apikey, result);
			}

			if (!ThirdParties.ContainsKey(apikey))
				return ErrorCode.BadApiKey;

			// A cached key that the remote service marked as not allowed stays rejected without
			// being rechecked.
			if (!ThirdParties[apikey].IsAllowed)
				return ErrorCode.BadApiKey;

			return ErrorCode.None;
		}

		[Description("Launch app by his name/packagename")]
		public LaunchAppResult On(LaunchAppRequest request)
		{
			var result = new LaunchAppResult();
			result.ErrorCode = CheckApiKey(request.ApiKey);
			if (result.ErrorCode != ErrorCode.None)
				return result;

			string packageName = null;
			// Two friendly names map to fixed package names; any other name must already be a
			// package name, so "com.example.app" is launched while "Example" returns `Failed`.
			switch (request.ApplicationName)
			{
				case "YouTube":
					packageName = "com.google.android.youtube.tv";
					break;
				case "Netflix":
					packageName = "com.netflix.mediaclient";
					break;
				default:
					if (!request.ApplicationName.StartsWith("com."))
					{
						result.ErrorCode = ErrorCode.Failed;
						return result;
					}
					packageName = request.ApplicationName;
					break;
			}

			if (string.IsNullOrEmpty(packageName))
				return result;

			var success = false;
			// Blocks until the launch coroutine reports its outcome; a callback that never fires
			// leaves `success` false and the result `Failed`.
			StartCoroutineAndWait(
				ZappitiBusiness.Instance.LaunchApp(packageName, k => success = k)
			);

			if (!success)
				result.ErrorCode = ErrorCode.Failed;

			return result;
		}

		[Description("Check if a video is playing")]
		public IsPlayingResult On(IsPlayingRequest request)
		{
			var result = new IsPlayingResult();
			result.ErrorCode = CheckApiKey(request.ApiKey);
			if (result.ErrorCode != ErrorCode.None)
				return result;

			var wb = new WebRequestHelper();
			// Queries a local player endpoint; only that exact "status: -1" reply counts as not
			// playing, and every other reply counts as playing.
			var res = wb.GetStringUtf8("http://127.0.0.1:8080/remoteCmd?videoPlaying", null, null, 1000, null, null);
			// res should be : {response_type: "remote", status: -1} if no video is playing.
			result.IsPlaying = res != "{response_type: \"remote\", status: -1}";
			return result;
		}

		[Description("Get picture data from hash")]
		public PictureResult On(PictureRequest request)
		{
			var result = new PictureResult();

			// Unlike the other handlers, a rejected key or bad input returns an empty result with
			// no error code and no data.
			if (CheckApiKey(request.ApiKey) != ErrorCode.None)
				return result;

			if (request.Type != PictureTypeEnum.Poster && request.Type != PictureTypeEnum.Background)
				return result;

			// A hash containing a directory separator is refused, so the search cannot leave the
			// picture directory.
			if (request.Hash != null && request.Hash.IndexOfAny(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }) >= 0)
				return result;

			// For a Poster request the directory is "Default-Poster" under the persistent data
			// path.
			var dir = Path.Combine(BusinessPath.PersistentDataPath, string.Format("{0}-{1}", "Default", request.Type));
			var fullDir = Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			// Matches any file whose name starts with the hash, keeps only files lying directly in
			// `fullDir`, and reads the first match whole.
			var files = Directory.GetFiles(dir, request.Hash + "*")
				.Where(f => string.Equals(Path.GetDirectoryName(Path.GetFullPath(f)), fullDir, StringComparison.Ordinal))
				.ToArray();
			if (!files.Any())
				return result;

			result.Data = File.ReadAllBytes(files.First());
			return result;
		}

		[Description("Get user's login details")]
		public ConnectionDetailsResult On(ConnectionDetailsRequest request)
		{
			var result = new ConnectionDetailsResult();
			result.ErrorCode = CheckApiKey(request.ApiKey);
			// Not being logged in overrides the key check, so a bad key while logged out reports
			// `NotLogged`.
			if (!ZappitiBusiness.Instance.IsLoggedIn)
				result.ErrorCode = ErrorCode.NotLogged;

			if (result.ErrorCode != ErrorCode.None)
				return result;

			result.AuthKey = ZappitiBusiness.Instance.AuthKey;
			result.Collection = ZappitiBusiness.Instance.Collection;
			result.ServerIp = ZappitiBusiness.Instance.Configuration.Ip;
			result.ServerPort = ZappitiBusiness.Instance.Configuration.Port;
			result.Email = ZappitiBusiness.Instance.Configuration.Email;
			return result;
		}

		[Description("Get informations about last media playback")]
		public LastMediaResult On(LastMediaRequest request)
		{
			var result = new LastMediaResult();
			result.ErrorCode = CheckApiKey(request.ApiKey);
			if (result.ErrorCode != ErrorCode.None)
				return result;

			// Nothing recorded by a video start yet, so there is no media to report.
			if (LastVideoPlayedInfo.Media == null)
			{
				result.ErrorCode = ErrorCode.Failed;
				return result;
			}

			result.Media = ApiHelper.Convert(LastVideoPlayedInfo.Media);
			return result;
		}

		/// <summary>
		/// Carries no `Description`, so it is served but left out of the swagger output; the caller
		/// supplies the database path, folder and media server details.
		/// </summary>
		public StartVideoExResult On(StartVideoExRequest request)
		{
			var result = new StartVideoExResult();

			if (request == null)
			{
				result.ErrorCode = ErrorCode.Failed;
				return result;
			}
			result.ErrorCode = CheckApiKey(request.ApiKey);
			if (result.ErrorCode != ErrorCode.None)
				return result;

			if (request.Folder != null && request.Folder.UserCryptedPassword != null)
				request.Folder.UserCryptedPassword = request.Folder.UserCryptedPassword;

			var uiPath = AbstractPathHelper.GetUiPath(request.DatabasePath);
			// The same video already playing returns `Exist`; a different one is stopped first,
			// with the stop coroutine pumped inline on this thread.
			if (StartVideoService.IsVideoAlreadyRunning())
			{
				if (StartVideoService.IsSameVideoRunning(uiPath))
				{
					result.ErrorCode = ErrorCode.Exist;
					return result;
				}
				var success = false;
				var enumerator = StartVideoService.StopPlayBack(5, res => success = res);
				while (enumerator.MoveNext()) ;

				if (!success)
				{
					result.ErrorCode = ErrorCode.Failed;
					return result;
				}
			}

			var pathHelper = PathHelperFactory.Create();
			using (var mountResult = new MountResult())
			{
				// Mounting runs on the main loop and this thread waits; playback only proceeds
				// when the mount state is exactly `Mounted`.
				StartCoroutineAndWait(pathHelper.GetContextualMediaPathCoroutine(
					request.DatabasePath,
					true,
					request.Folder,
					cmp => mountResult.CopyFrom(cmp)));

				if (mountResult.MountErrorCode != MountErrorCode.Mounted)
				{
					result.ErrorCode = ErrorCode.Failed;
					return result;
				}

				var resultMountedPath = mountResult.MountedPath;

				MediaResult mediaResult = null;
				// Media info is fetched from the server named in the request only to record the
				// last played media; missing info does not stop playback.
				var enumerator = ZappitiClient.GetMedia(request.Ip, request.Port, request.AuthKey, request.Collection, request.MediaId, r => mediaResult = r);
				while (enumerator.MoveNext());


				if (mediaResult != null && mediaResult.MediaInfo != null)
					LastVideoPlayedInfo.Set(mountResult.MountedPath, null, mediaResult.MediaInfo);

				var playerHelper = PlayerHelperFactory.Create();
				// Playback is queued, not awaited, so `None` means playback was scheduled, not
				// that it started.
				AddCoroutine(playerHelper.PlayNatif(resultMountedPath, uiPath, null));

				result.ErrorCode = ErrorCode.None;
			}

			return result;
		}

		[Description("Get server status")]
		public IsAliveResult On(IsAliveRequest request)
		{
			// Only validates the key, so a reply with `None` shows both that the service is up and
			// that the key is accepted.
			var message = new IsAliveResult();
			message.ErrorCode = CheckApiKey(request.ApiKey);
			return message;
		}

		[Description("Check if Zappiti Service app status on the player")]
		public CheckRenvetecServiceResult On(CheckRenvetecServiceRequest request)
		{
			var result = new CheckRenvetecServiceResult();
			result.ErrorCode = CheckApiKey(request.ApiKey);
			if (result.ErrorCode != ErrorCode.None)
				return result;

			// `Failed` is returned unless the coroutine's callback replaces the whole result
			// object.
			result.ErrorCode = ErrorCode.Failed;
			StartCoroutineAndWait(
				CheckZappitiService(r => result = r)
			);
			return result;
		}

		[Description("Open a popup that allow the user to install Zappiti Service, if not already installed")]
		public InstallRenvetecServiceResult On(InstallRenvetecServiceRequest request)
		{
			var result = new InstallRenvetecServiceResult();
			result.ErrorCode = CheckApiKey(request.ApiKey);
			if (result.ErrorCode != ErrorCode.None)
				return result;

			result.ErrorCode = ErrorCode.Failed;
			// Blocks until the popup coroutine on the root controller finishes.
			StartCoroutineAndWait(
				RootController.Instance.TestRenvetecService()
				);
			return result;
		}

		[Description("Start Zappiti Service if not started yet")]
		public StartRenvetecServiceResult On(StartRenvetecServiceRequest request)
		{
			var result = new StartRenvetecServiceResult();
			result.ErrorCode = CheckApiKey(request.ApiKey);
			if (result.ErrorCode != ErrorCode.None)
				return result;
			result.ErrorCode = ErrorCode.Failed;
			StartCoroutineAndWait(
				StartZappitiService(r => result = r)
			);
			return result;
		}

		[Description("Request media details for the current Zappiti Collection")]
		public API.MediaResult On(MediaRequest request)
		{
			var result = new API.MediaResult();
			result.ErrorCode = CheckApiKey(request.ApiKey);
			if (result.ErrorCode != ErrorCode.None)
				return result;

			MediaResult mediaResult = null;
			// Pumped inline; a missing result or media info, or any code other than Success, maps
			// to `Failed`.
			var enumerator = ZappitiClient.GetMedia(request.Id, r => mediaResult = r);
			while (enumerator.MoveNext()) ;

			if (mediaResult == null || mediaResult.MediaInfo == null)
			{
				result.ErrorCode = ErrorCode.Failed;
				return result;
			}

			switch (mediaResult.ErrorCode)
			{
				case Renvetec.Api.Common.ErrorCode.Success:
					result.Media = ApiHelper.Convert(mediaResult.MediaInfo);
					break;
				default:
					result.ErrorCode = ErrorCode.Failed;
					break;
			}
			return result;
		}

		[Description("Request the content of a menu for the current Zappiti Collection")]
		public MenuResult On(MenuRequest request)
		{
			var result = new MenuResult();
			result.ErrorCode = CheckApiKey(request.ApiKey);
			if (result.ErrorCode != ErrorCode.None)
				return result;

			Renvetec.Api.Common.Results.MenuResult mediaResult = null;
			// An empty Id requests the menu by `MenuName.NotSet` instead of by identifier; the
			// active parental control setting is passed in both branches.
			if (request.Id != Guid.Empty)
			{
				var enumerator = ZappitiClient.GetMenu(request.Id, ApiHelper.Convert(request.Type), ZappitiBusiness.Instance.IsParentalControlActive, r => mediaResult = r);
				while (enumerator.MoveNext()) ;
			}
			else
			{
				var enumerator = ZappitiClient.GetMenu(Renvetec.Api.Common.MenuName.NotSet, ApiHelper.Convert(request.Type), ZappitiBusiness.Instance.IsParentalControlActive, r => mediaResult = r, false);
				while (enumerator.MoveNext()) ;
			}

			if (mediaResult == null || mediaResult.Menu == null)
			{
				result.ErrorCode = ErrorCode.Failed;
				return result;
			}

			switch (mediaResult.ErrorCode)
			{
				case Renvetec.Api.Common.ErrorCode.Success:
					result.Menu = ApiHelper.Convert(mediaResult.Menu);
					break;
				default:
					result.ErrorCode = ErrorCode.Failed;
					break;
			}
			return result;
		}

		[Description("Start the playback")]
		public StartVideoResult On(StartVideoRequest request)
		{
			var result = new StartVideoResult();

			if (request == null)
			{
				result.ErrorCode = ErrorCode.Failed;
				return result;
			}
			result.ErrorCode = CheckApiKey(request.ApiKey);
			if (result.ErrorCode != ErrorCode.None)
				return result;

			MediaResult mediaResult = null;
			// Unlike `StartVideoEx`, the playback path comes from the media fetched by Id, and
			// mounting uses no folder details.
			var enumerator = ZappitiClient.GetMedia(request.MediaId, r => mediaResult = r);
			while (enumerator.MoveNext()) ;

			if (mediaResult == null || mediaResult.MediaInfo == null)
			{
				result.ErrorCode = ErrorCode.Failed;
				return result;
			}

			var uiPath = AbstractPathHelper.GetUiPath(mediaResult.MediaInfo.Path);
			if (StartVideoService.IsVideoAlreadyRunning())
			{
				if (StartVideoService.IsSameVideoRunning(uiPath))
				{
					result.ErrorCode = ErrorCode.Exist;
					return result;
				}
				var success = false;
				enumerator = StartVideoService.StopPlayBack(5, res => success = res);
				while (enumerator.MoveNext()) ;

				if (!success)
				{
					result.ErrorCode = ErrorCode.Failed;
					return result;
				}
			}
			var pathHelper = PathHelperFactory.Create();
			using (var mountResult = new MountResult())
			{
				// Same mount-then-queue sequence as `StartVideoEx`: blocks for the mount, requires
				// `Mounted`, and queues `PlayNatif` without waiting.
				StartCoroutineAndWait(pathHelper.GetContextualMediaPathCoroutine(
					mediaResult.MediaInfo.Path,
					true,
					cmp => mountResult.CopyFrom(cmp)));

				if (mountResult.MountErrorCode != MountErrorCode.Mounted)
				{
					result.ErrorCode = ErrorCode.Failed;
					return result;
				}

				var resultMountedPath = mountResult.MountedPath;

				if (mediaResult != null && mediaResult.MediaInfo != null)
					LastVideoPlayedInfo.Set(mountResult.MountedPath, null, mediaResult.MediaInfo);

				var playerHelper = PlayerHelperFactory.Create();
				AddCoroutine(playerHelper.PlayNatif(resultMountedPath, uiPath, null));

				result.ErrorCode = ErrorCode.None;
			}

			return result;
		}

		private IEnumerator CheckZappitiService(Action<CheckRenvetecServiceResult> onCompleted)
		{
			yield break;
		}

		private IEnumerator StartZappitiService(Action<StartRenvetecServiceResult> onCompleted)
		{
			yield break;
		}
	}
}
