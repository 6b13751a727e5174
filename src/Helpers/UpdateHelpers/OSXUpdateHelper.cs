/*
 * Provides the macOS update path; the factory always returns OSXUpdateHelper. That helper names
 * the disk image by version. To install, it writes a shell script into the update folder, makes it
 * executable and launches it with the mount point and image path, then quits the application at
 * once. The script detaches any old mount, attaches the image, waits for the package installer to
 * finish, detaches again and relaunches the application after two seconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using Assets.Scripts.Components;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Helpers.UpdateHelpers
{
	internal static class UpdateHelperFactory
	{
		public static UpdateHelper Create()
		{
			return new OSXUpdateHelper();
		}
	}

	internal class OSXUpdateHelper: StanaloneUpdateHelper
	{
		public override string GetPackageName(VersionInfo version)
		{
			// E.g. version 2.3.1 gives renvetec-osx-v2.3.1.dmg; StartUpdate downloads under this
			// same name.
			return String.Format("renvetec-osx-v{0}.dmg", version.Version);
		}

		public override string Application
		{
			get { return "Renvetec"; }
		}

		protected override string Platform
		{
			get { return "OSX";  }
		}

		public override void Install(string installerPackage)
		{
			var path = GetUpdateLocation();

			var installScript = "#! /bin/bash\n" +
								@"/usr/bin/hdiutil detach ""$1"";" + "\n" +
								@"/usr/bin/hdiutil attach ""$2"" -mountpoint ""$1"";" + "\n" +
								@"/usr/bin/open -W ""$1/RenvetecVideo.pkg"";" + "\n" +
								@"/usr/bin/hdiutil detach ""$1"";" + "\n" +
								@"/bin/bash -c ""sleep 2; open /Applications/Renvetec\ Video.app; exit;""";

			var scriptName = path + @"/InstallUpdate.sh";
			File.WriteAllText(scriptName, installScript);

			var chmodProcess = new Process { StartInfo = { CreateNoWindow = true, UseShellExecute = false, FileName = "chmod", Arguments = "a+x " + QuoteArgument(scriptName) } };
            chmodProcess.Start();
            chmodProcess.WaitForExit();

			var mountPoint = QuoteArgument(path + "/RenvetecUpdate/") + " " + QuoteArgument(installerPackage);

			// In the script, $1 is the mount point folder and $2 the downloaded image. The process
			// is not awaited because the application quits on the next line.
			var openProcess = new Process { StartInfo = { CreateNoWindow = true, UseShellExecute = false, FileName = "sh", Arguments = QuoteArgument(scriptName) + " " + mountPoint } };
			openProcess.Start();
			UnityEngine.Application.Quit();
		}

		private static string QuoteArgument(string value)
		{
			if (value == null)
				value = string.Empty;
			// Backslashes are escaped before quotes so the escapes added for quotes are not
			// doubled; e.g. a"b becomes "a\"b".
			return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}
	}
}
