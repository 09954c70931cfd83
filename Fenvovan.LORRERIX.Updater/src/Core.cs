/*
 * Drives one updater run against the server client. Config items are handed to registered
 * unpackers, and software modules are compared with the MSI products installed under their upgrade
 * codes. Modules chosen for update are downloaded and checked by header bytes. Each is then
 * signature-verified (from a ZIP if needed), matched against the module's upgrade code and
 * version, and installed silently through Windows Installer. IsUpdaterUpdater sets the role: the
 * updater skips its own module, while the updater-updater handles only that module and no config.
 * Install failures are posted to the server as error reports, and working files use the current
 * directory.
 */
using Fenvovan.LORRERIX.Installers.Common.Provision;
using Fenvovan.LORRERIX.Updater.Unpacker;
using Fenvovan.LORRERIX.Updater.Unpacker.IdleReason;
using Fenvovan.LORRERIX.Updater.UpdaterClient;
using Fenvovan.LORRERIX.Updater.WinTrust;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using Ionic.Zip;

namespace Fenvovan.LORRERIX.Updater
{
    public class Core
    {
        public readonly Client Client;
        /// <summary>
        /// Upgrade code of the updater's own module; modules are compared with it as parsed Guids,
        /// so letter case and braces in a Uuid do not matter there.
        /// </summary>
        public readonly Guid UpdaterGuid;
        /// <summary>
        /// When true, only the module matching UpdaterGuid is installed and config is skipped.
        /// </summary>
        public readonly bool IsUpdaterUpdater;
        /// <summary>
        /// The initializer runs before the constructor body and nothing reassigns it, so
        /// DebugLogger is always the file logger.
        /// </summary>
        public readonly bool LogEnabled = true;
        public readonly ILogger DebugLogger;
        public readonly bool UpdateBinaries;
        /// <summary>
        /// Keyed by each unpacker's unique identifier, which UpdateAllConfig matches against a
        /// config item's type name.
        /// </summary>
        public readonly Dictionary<string, IConfigUnpacker> ConfigUnpackers;

        public Core(Client client, Guid updaterGuid, bool isUpdaterUpdater, bool updateBinaries = true)
        {
            this.Client = client;
            this.UpdaterGuid = updaterGuid;
            this.IsUpdaterUpdater = isUpdaterUpdater;
            this.DebugLogger = LogEnabled ? FileLogger.GetInstance() : (ILogger)new FakeLogger();

            // ToDictionary throws on a duplicate identifier, so every unpacker added here needs
            // its own.
            this.ConfigUnpackers = new List<IConfigUnpacker>()
            {
                new IdleReasonConfigUnpacker(IdleReasonConfigUnpacker.DB),
            }.ToDictionary(x => x.GetUniqueIdentifier(), x => x);
        }



        /// <summary>
        /// Passes each config item's preferred version to the unpacker registered for its type
        /// name; items with no unpacker are logged and skipped.
        /// </summary>
        public void UpdateAllConfig()
        {
            if (this.IsUpdaterUpdater)
            {
                return;
            }
            var config = Client.GetConfig();
            foreach (var item in config.Configs)
            {
                IConfigUnpacker unpacker = null;
                if (!this.ConfigUnpackers.TryGetValue(item.ConfigType.Name, out unpacker))
                {
                    this.DebugLogger.Log("Unknown config type: [" + item.ConfigType.Name + "]");
                    continue;
                }

                unpacker.Unpack(item.PreferredVersion, this.Client);
            }
        }

        /// <summary>
        /// Installs every module chosen by GetModulesForUpdate, then reports the installed version
        /// of each module whose MSI state differs from what the server records. The second list is
        /// built after the installs, so it reflects their results. A RestException while reporting
        /// is posted and the loop goes on; exceptions while building either list are not caught
        /// here.
        /// </summary>
        public void UpdateAllSoftware()
        {
            var software = Client.GetSw();

            foreach (var module in GetModulesForUpdate(software))
            {
                InstallUpdateSafe(module);
            }

            foreach (var appInfo in GetUpdatedModules(software))
            {
                // Application is null when nothing is installed, so the reported version is then
                // null.
                var appVersion = new ReportVersion(appInfo.Module.Module.Uuid, appInfo.Module.Module.Name, appInfo.Application?.VersionString);
                try
                {
                    Client.PostSwModuleVersion(appVersion);
                }
                catch (RestException restExc)
                {
                    var currentStep = this.IsUpdaterUpdater ? "UPDATER_UPDATER(" + appVersion.ModuleName + ")" : "UPDATER(" + appVersion.ModuleName + ")";
                    var error = ReportError.FromRestException(restExc, appVersion.Version, Client.MachineId, appInfo.Module, currentStep);

                    Client.PostError(error);
                }
            }
        }

        /// <summary>
        /// Turns an UpdaterException, MsiException or RestException from InstallUpdate into a
        /// posted report and returns false; other exception types propagate. It returns true
        /// whenever InstallUpdate returns, including an MSI run that failed, since that is reported
        /// inside InstallUpdate without throwing.
        /// </summary>
        public bool InstallUpdateSafe(SwModule module)
        {
            try
            {
                this.InstallUpdate(module);
                return true;
            }
            catch (UpdaterException uExc)
            {
                ReportError error = ReportError.FromUpdaterException(exception: uExc, installedVersion: null, machineId: Client.MachineId);
                Client.PostError(error);
            }
            catch (MsiException msiExc)
            {
                ReportError error = ReportError.FromMsiException(exception: msiExc, installedVersion: null, machineId: Client.MachineId, module: module);
                Client.PostError(error);
            }
            catch (RestException restExc)
            {
                ReportError error = ReportError.FromRestException(exception: restExc, installedVersion: null, machineId: Client.MachineId, module: module, additionalInfo: "");
                Client.PostError(error);
            }

            // A reported failure leaves no download behind, so the next run tries again.
            File.Delete("setup_" + module.Module.ProductName + "._msi");
            return false;
        }

        /// <summary>
        /// Selects modules whose version should be reported: nothing installed, no version recorded
        /// on the server, or a recorded version unlike the installed one. Unlike
        /// GetModulesForUpdate, the recorded version is compared as is, without turning '+' into
        /// '.'.
        /// </summary>
        public List<AppInfo> GetUpdatedModules(Sw software)
        {
            Func<AppInfo, bool> needsUpdate = (data) =>
            {
                var module = data.Module;
                var installedVersion = data.Application;

                // 1. App not installed or installed version unknown
                if (installedVersion == null || module.InstalledVersion == null)
                {
                    return true;
                }

                // 2. Check for new version

                if (installedVersion != null && installedVersion.VersionString != module.InstalledVersion.Version)
                {
                    return true;
                }

                return false;
            };

            // Each AppInfo queries Windows Installer, so several products under one upgrade code
            // throw from here.
            return software.SwModules
                .Select(x => new AppInfo(this, x))
                .Where(needsUpdate)
                .ToList();
        }

        /// <summary>
        /// new Guid throws FormatException on a Uuid that is not a valid GUID, which stops the
        /// whole filter.
        /// </summary>
        public List<SwModule> FilterByUpdaterType(IEnumerable<SwModule> modules)
        {
            if (this.IsUpdaterUpdater)
            {
                return modules
                    .Where(x => new Guid(x.Module.Uuid) == this.UpdaterGuid)
                    .ToList();
            }

            return modules
                .Where(x => new Guid(x.Module.Uuid) != this.UpdaterGuid)
                .ToList();
        }

        /// <summary>
        /// A module that is not installed is chosen only when the server offers a latest version;
        /// an installed one for which it offers none is left as it is.
        /// </summary>
        public List<SwModule> GetModulesForUpdate(Sw software)
        {
            Func<SwModule, bool> needsUpdate = (module) =>
            {
                this.DebugLogger.Log("[MsiGetCurrentVersion] BEFORE");
                // Throws when several products share the upgrade code; this runs outside
                // InstallUpdateSafe, so it stops UpdateAllSoftware.
                var installedVersion = this.MsiGetCurrentVersion(module.Module.Uuid, module);
                this.DebugLogger.Log("[MsiGetCurrentVersion] installedVersion=" + installedVersion?.VersionString);
                this.DebugLogger.Log("[MsiGetCurrentVersion] AFTER");
                // 1. App not installed, but latest version is not null
                if (installedVersion == null)
                {
                    // Without a latest version there is nothing to install, and InstallUpdate
                    // would refuse it anyway.
                    return module.LatestVersion != null;
                }

                // 2. Check for update

                if (installedVersion != null && module.LatestVersion != null && installedVersion.VersionString != module.LatestVersion.Version.Replace('+', '.'))
                {
                    this.DebugLogger.Log("[MsiGetCurrentVersion] CHOOSEN");
                    return true;
                }

                return false;
            };

            var result = software.SwModules.Where(needsUpdate)
                .ToList();

            // Filtering runs after the version checks, so every module is queried and logged,
            // including those then dropped.
            result = this.FilterByUpdaterType(result);

            // Each kept module has a non-null LatestVersion, since both selecting branches require
            // it.
            this.DebugLogger.Log("[MsiGetCurrentVersion] apps_to_update_count=" + String.Join(", ", result.Select(x => String.Format("{0}={1}", x.Module.Name, x.LatestVersion.Version))));

            return result;
        }

        /// <summary>
        /// Downloads, checks and installs one module, throwing UpdaterException for any check that
        /// fails. The download goes to setup_&lt;ProductName&gt;._msi in the current directory. If
        /// that file already exists, it is kept as a backup_crash copy and the call fails, so a
        /// file left by an interrupted run is never installed. An MSI run that returns a failure
        /// code is posted here and does not throw.
        /// </summary>
        public void InstallUpdate(SwModule module)
        {
            var msiName = module.Module.ProductName;
            var fileName = "setup_" + msiName + "._msi";

            var file = new FileInfo(fileName);
            if (file.Exists)
            {
                var newName = "backup_crash_" + fileName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss.fff") + ".bak";
                File.Move(fileName, newName);

                throw new UpdaterException(ErrorCode.FENVOVAN_PARTIAL_DOWNLOAD_EXISTS, module);
            }

            if (module.LatestVersion == null)
            {
                throw new UpdaterException(ErrorCode.FENVOVAN_UNINSTALL_NOT_SUPPORTED, module, "It is not safe to uninstall");
            }

            this.Client.DownloadFile(module.LatestVersion.Url, file);

            // A fresh FileInfo, so GetFileType sees the downloaded file rather than state cached
            // by the Exists check before the download.
            var msiFile = new FileInfo(file.FullName);
            var fileType = this.GetFileType(msiFile);
            if (fileType == FileType.MSI)
            {
                var verifyResult = WinTrust.WinTrust.VerifyEmbeddedSignature(msiFile.FullName);
                if (verifyResult != WinVerifyTrustResult.Success)
                {
                    throw new UpdaterException(ErrorCode.FENVOVAN_SIGNATURE_FAILED, module, String.Format("[{0}] {1}", (UInt32)verifyResult, verifyResult));
                }
            }
            else if (fileType == FileType.ZIP)
            {
                // Extraction happens in a temp folder under the current directory, which the
                // finally block deletes whatever the outcome.
                var tempPath = Directory.CreateDirectory("temp");
                // Stays FileError when no entry is an MSI, so an empty archive ends in a signature
                // failure.
                var lastResult = WinVerifyTrustResult.FileError;

                try
                {
                    var zip = ZipFile.Read(msiFile.FullName);
                    List<UpdaterException> unexpectedFiles = new List<UpdaterException>();
                    int validFilesCount = 0;

                    // The trailing separator keeps a sibling folder such as temp2 from passing the
                    // prefix check.
                    var tempRoot = tempPath.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

                    foreach (ZipEntry e in zip)
                    {
                        // An entry whose resolved path leaves the temp folder, e.g. ../setup.msi,
                        // is recorded and never extracted.
                        var entryPath = Path.GetFullPath(Path.Combine(tempPath.FullName, e.FileName));
                        if (!entryPath.StartsWith(tempRoot, StringComparison.OrdinalIgnoreCase))
                        {
                            unexpectedFiles.Add(new UpdaterException(ErrorCode.FENVOVAN_UNKNOWN_FILES_IN_ZIP, module, e.FileName));
                            continue;
                        }

                        e.Extract(tempPath.FullName, ExtractExistingFileAction.OverwriteSilently);

                        // msiFile follows the latest extracted entry; the loop breaks right after
                        // a verified MSI, so it then names that file.
                        msiFile = new FileInfo(entryPath);
                        var subFileType = this.GetFileType(msiFile);
                        if (subFileType != FileType.MSI)
                        {
                            var exc = new UpdaterException(ErrorCode.FENVOVAN_UNKNOWN_FILES_IN_ZIP, module, String.Format("[{0}] {1}", (uint)subFileType, subFileType));
                            unexpectedFiles.Add(exc);
                        }
                        else
                        {
                            // Entries after the first MSI that verifies are not extracted or
                            // checked.
                            validFilesCount++;
                            lastResult = WinTrust.WinTrust.VerifyEmbeddedSignature(msiFile.FullName);
                            if (lastResult == WinVerifyTrustResult.Success)
                            {
                                break;
                            }
                        }
                    }

                    // When nothing verifies, an archive with no MSI at all reports its first
                    // unexpected entry; otherwise the last signature result is reported. Non-MSI
                    // entries beside a verified MSI are ignored.
                    if (lastResult != WinVerifyTrustResult.Success)
                    {
                        if (validFilesCount == 0 && unexpectedFiles.Count > 0)
                        {
                            throw unexpectedFiles.First();
                        }
                        else
                        {
                            throw new UpdaterException(ErrorCode.FENVOVAN_SIGNATURE_FAILED, module, String.Format("[{0}] {1}", (UInt32)lastResult, lastResult));
                        }
                    }

                    // The verified MSI takes the archive's place, so it outlives the temp folder and is
                    // installed as a downloaded MSI is.
                    zip.Dispose();
                    // The archive can be deleted only after Dispose releases it; MoveTo then
                    // points msiFile at the setup path used below.
                    File.Delete(fileName);
                    msiFile.MoveTo(file.FullName);
                }
                finally
                {
                    Directory.Delete(tempPath.FullName, true);
                }
            }
            else
            {
                throw new UpdaterException(ErrorCode.FENVOVAN_UNKNOW_FILE_FORMAT, module, String.Format("[{0}] {1}", (uint)fileType, fileType));
            }
            
            // Both accepted branches leave the package at the setup path held in fileName.
            var package = new NativeMethods.MsiPackage(msiFile.FullName);
            
            this.ValidatePackageContent(module, package);

            // Decides between a first install and an upgrade of the present product.
            var currentVersion = this.MsiGetCurrentVersion(module.Module.Uuid, module);
            var logFilePath = GetTempLogFilePath();

            // Windows Installer appends its log to a timestamped temp file, read back if the
            // install fails.
            NativeMethods.MsiEnableLog(NativeMethods.MsiGetDefaultLogFlags(), logFilePath, NativeMethods.MsiLogAttributes.INSTALLLOGATTRIBUTES_APPEND);
            var responseCode = NativeMethods.MsiExecResponses.ERROR_INSTALL_FAILURE;

            // Repeats FilterByUpdaterType's rule, so a module that reached here without that
            // filter is still refused, though only after download and validation.
            bool selfUpdateError = !this.IsUpdaterUpdater && (new Guid(module.Module.Uuid) == this.UpdaterGuid);
            bool noSelfUpdateError = this.IsUpdaterUpdater && (new Guid(module.Module.Uuid) != this.UpdaterGuid);
            if (selfUpdateError || noSelfUpdateError)
            {
                throw new UpdaterException(ErrorCode.FENVOVAN_SELF_UPDATE_NOT_ALLOWED, module, selfUpdateError ? "UPDATER" : "UPDATER_UPDATER");
            }


            if (currentVersion == null)
            {
                // A first install runs with no extra properties.
                if (module.Module.AllowFirstInstall)
                {
                    // A first install runs with an empty command line.
                    responseCode = this.MsiUpdateProduct(fileName, true);
                }
                else
                {
                    throw new UpdaterException(ErrorCode.FENVOVAN_FIRST_INSTALL_IS_NOT_SUPPORTED, module, "Need to add install properties in REST API!");
                }
            }
            else
            {
                // For an upgrade the package takes the installed product's package file name
                // before it runs with REINSTALLMODE=vamus.
                File.Move(fileName, currentVersion.PackageName);
                responseCode = this.MsiUpdateProduct(currentVersion.PackageName);
            }

            // A failing code is reported with the log text; the log is deleted only after that
            // report is posted.
            if (responseCode != NativeMethods.MsiExecResponses.ERROR_SUCCESS)
            {
        
                try
                {
                    var errorAppVersion = currentVersion?.VersionString;
                    MsiException msiExc = new MsiException(responseCode, File.ReadAllText(logFilePath));
                    var error = ReportError.FromMsiException(msiExc, installedVersion: errorAppVersion, machineId: Client.MachineId, module: module);
                    Client.PostError(error);
                    File.Delete(logFilePath);
                }
                catch (Exception)
                {
                    var errorAppVersion = currentVersion?.VersionString;
                    MsiException msiExc = new MsiException(responseCode, "Unable to load log file with additional info!");
                    var error = ReportError.FromMsiException(msiExc, installedVersion: errorAppVersion, machineId: Client.MachineId, module: module);
                    Client.PostError(error);
                }
            }
        }

        /// <summary>
        /// A millisecond timestamp gives each run its own log file in the user temp folder.
        /// </summary>
        public string GetTempLogFilePath()
        {
            var tempFolder = Path.GetTempPath();
            var logFileName = "fenvovan_msi_" + DateTime.Now.ToString("yyyyMMdd_HHmmss.fff") + ".log";
            return Path.Combine(tempFolder, logFileName);
        }

        /// <summary>
        /// Refuses a package whose upgrade code differs from the module Uuid, compared as exact
        /// strings, or whose version differs from the module's latest version with '+' turned into
        /// '.'. For example 3.0.1+12 must match a package VersionString of 3.0.1.12.
        /// </summary>
        public void ValidatePackageContent(SwModule module, Fenvovan.LORRERIX.Updater.NativeMethods.MsiPackage package)
        {
            if (module.Module.Uuid != package.UpgradeCode)
            {
                var details = module.Module.Uuid + " != " + package.UpgradeCode;
                throw new UpdaterException(ErrorCode.FENVOVAN_UUID_AND_UPGRADE_CODE_DOES_NOT_MATCH, module, details);
            }


            // Replace '+' to '.' for .Net compatibility
            var moduleVersion = module.LatestVersion.Version.Replace('+', '.');
            var packageVersion = package.VersionString;
            if (moduleVersion != packageVersion)
            {
                var details = module.LatestVersion.Version + " != " + package.VersionString;
                throw new UpdaterException(ErrorCode.FENVOVAN_VERSION_STRING_DOES_NOT_MATCH, module, details);
            }
        }

        /// <summary>
        /// No product for the upgrade code gives null. One product gives its application only when
        /// its state is INSTALLSTATE_DEFAULT, and null otherwise. More than one throws
        /// FENVOVAN_MULTIPLE_APPS_INSTALLED.
        /// </summary>
        public NativeMethods.MsiApplication MsiGetCurrentVersion(string upgradeCode, SwModule module)
        {
            this.DebugLogger.Log("[MsiGetCurrentVersion] upgradeCode=" + upgradeCode);

            var products = NativeMethods.GetProductCodes(upgradeCode);

            this.DebugLogger.Log($"[{nameof(MsiGetCurrentVersion)}] count={products.Count}");

            if (products.Count == 1)
            {
                var productCode = products.First();

                var result = NativeMethods.MsiQueryProductState(productCode) == NativeMethods.MsiProductState.INSTALLSTATE_DEFAULT;
                this.DebugLogger.Log($"[{nameof(MsiGetCurrentVersion)}] state={NativeMethods.MsiQueryProductState(productCode)}");

                if (result)
                {
                    return new NativeMethods.MsiApplication(productCode);
                }
                else
                {
                    return null;
                }
            }
            else if (products.Count == 0)
            {
                return null;
            }

            throw new UpdaterException(ErrorCode.FENVOVAN_MULTIPLE_APPS_INSTALLED, module);
        }

        /// <summary>
        /// Installs with the UI level set to none and restores the previous level afterwards.
        /// Whatever the outcome, the package file is then renamed to
        /// backup_&lt;name&gt;_&lt;timestamp&gt;.bak. A finished run therefore leaves no setup file
        /// for InstallUpdate's leftover-file check.
        /// </summary>
        public NativeMethods.MsiExecResponses MsiUpdateProduct(string fileName, bool firstInstall = false)
        {
            string upgradeCommandLine = "REINSTALLMODE=vamus";

            var oldUiLevel = NativeMethods.MsiSetInternalUI(NativeMethods.MsiExecUILevel.INSTALLUILEVEL_NONE, IntPtr.Zero);
            var response = NativeMethods.MsiExecResponses.ERROR_INSTALL_FAILURE;
            try
            {
                if (firstInstall)
                {
                    response = NativeMethods.MsiInstallProduct(fileName, "");
                }
                else
                {
                    response = NativeMethods.MsiInstallProduct(fileName, upgradeCommandLine);

                }
            }
            finally
            {
                NativeMethods.MsiSetInternalUI(oldUiLevel, IntPtr.Zero);
                var newName = "backup_" + fileName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss.fff") + ".bak";
                File.Move(fileName, newName);
            }

            return response;
        }

        /// <summary>
        /// Eight bytes are read, the longer of the two signatures. A full match with the MSI
        /// signature gives MSI, and two fixed leading bytes followed by one of three byte pairs
        /// give ZIP. A file shorter than eight bytes is Unknown, even one holding a four-byte ZIP
        /// header.
        /// </summary>
        public FileType GetFileType(FileInfo fileInfo)
        {
            byte[] msiSignture = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
            int zipRequared = 4;
            var requiredBytesCount = Math.Max(msiSignture.Length, zipRequared);

            var first8Bytes = this.GetFirstXBytes(fileInfo, requiredBytesCount);

            if (first8Bytes == null)
            {
                return FileType.Unknown;
            }

            if (first8Bytes.Take(requiredBytesCount).SequenceEqual(msiSignture))
            {
                return FileType.MSI;
            }

            // Thanks https://en.wikipedia.org/wiki/List_of_file_signatures
            if (first8Bytes[0] == 0x50 && first8Bytes[1] == 0x4B)
            {
                if (first8Bytes[2] == 0x03 && first8Bytes[3] == 0x04)
                {
                    return FileType.ZIP;
                }
                else if (first8Bytes[2] == 0x05 && first8Bytes[3] == 0x06)
                {
                    return FileType.ZIP;

                }
                else if (first8Bytes[2] == 0x07 && first8Bytes[3] == 0x08)
                {
                    return FileType.ZIP;
                }
            }

            return FileType.Unknown;
        }


        /// <summary>
        /// Returns null when the file is shorter than the requested count; otherwise the leading
        /// bytes, read through a stream closed on exit.
        /// </summary>
        public byte[] GetFirstXBytes(FileInfo fileInfo, int bytes)
        {
            if (fileInfo.Length < bytes)
            {
                return null;
            }

            byte[] header = new byte[bytes];

            using (BinaryReader reader = new BinaryReader(new FileStream(fileInfo.FullName, FileMode.Open)))
            {
                // Set the pointer to read from the beginning of the file
                reader.BaseStream.Seek(0, SeekOrigin.Begin);

                // Read the header of the file
                reader.Read(header, 0, bytes);

            }
            return header;
        }
    }
}
