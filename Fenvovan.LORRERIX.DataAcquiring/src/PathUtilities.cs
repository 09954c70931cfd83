/*
 * Builds fixed paths under the Program Files folder for the WelraTo, UpdaterSetup and
 * UpdaterUpdaterSetup config folders and their settings files. Every property recomputes its path
 * on each read.
 */
using System;
using System.IO;

namespace Fenvovan.LORRERIX.DataAcquiring
{
	public class PathUtilities
	{
		public static string ProgramFilesFolder
		{
			get
			{
				// The ProgramFilesX86 path is preferred, and the ProgramFiles path is used only
				// when that one is empty or whitespace.
				var progfiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
				var progfilesOnX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
				if (!string.IsNullOrWhiteSpace(progfiles))
				{
					return progfiles;
				}
				else
				{
					return progfilesOnX86;
				}
			}
		}
		/// <summary>
		/// ProgramSettingsFile and RabbitSettingsFile both sit in this folder.
		/// </summary>
		public static string LORRERIXConfigFolder { get { return Path.Combine(ProgramFilesFolder, "Fenvovan", "WelraTo", "Config"); } }
		public static string ProgramSettingsFile { get { return Path.Combine(LORRERIXConfigFolder, "ProgramSettings.xml"); } }
		public static string RabbitSettingsFile { get { return Path.Combine(LORRERIXConfigFolder, "RabbitSettings.xml"); } }

		public static string UpdaterSetupConfigFolder { get { return Path.Combine(ProgramFilesFolder, "Fenvovan", "UpdaterSetup", "Config"); } }
		/// <summary>
		/// Same folder as UpdaterSetupConfigFolder, with RestSettings.xml appended, but combined on
		/// its own rather than built from that property.
		/// </summary>
		public static string UpdaterSetupRestSettingsFile { get { return Path.Combine(ProgramFilesFolder, "Fenvovan", "UpdaterSetup", "Config", "RestSettings.xml"); } }

		public static string UpdaterUpdaterSetupRestSettingsFile { get { return Path.Combine(ProgramFilesFolder, "Fenvovan", "UpdaterUpdaterSetup", "Config", "RestSettings.xml"); } }
		public static string UpdaterUpdaterSetupConfigFolder { get { return Path.Combine(ProgramFilesFolder, "Fenvovan", "UpdaterUpdaterSetup", "Config"); } }
	}
}
