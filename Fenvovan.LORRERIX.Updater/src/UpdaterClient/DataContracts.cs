/*
 * Data contracts for the updater REST API JSON, with DataMember names fixing the snake_case keys.
 * Sw lists installed and latest versions per module. Config carries per-type configuration whose
 * payload is itself a JSON string. ReportVersion and ReportError are sent back to the server.
 * ReportError's factories turn updater, MSI and REST exceptions into one report shape.
 */
using Fenvovan.LORRERIX.Installers.Common.Provision;
using System;
using System.Runtime.Serialization;

namespace Fenvovan.LORRERIX.Updater.UpdaterClient
{
    [DataContract()]
    public class Module
    {
        [DataMember(Name = "id")]
        public long Id;

        [DataMember(Name = "name")]
        public string Name;

        [DataMember(Name = "product_name")]
        public string ProductName;

        [DataMember(Name = "uuid")]
        public string Uuid;

        [DataMember(Name = "description")]
        public string Description;

        /// <summary>
        /// A boolean that is absent from the JSON deserializes as false.
        /// </summary>
        [DataMember(Name = "allow_first_install")]
        public bool AllowFirstInstall;
    }

    [DataContract()]
    public class Tier
    {
        [DataMember(Name = "name")]
        public string Name;
    }

    [DataContract()]
    public class VersionInfo
    {
        [DataMember(Name = "url")]
        public string Url;

        [DataMember(Name = "tier")]
        public Tier Tier;

        [DataMember(Name = "version")]
        public string Version;

        [DataMember(Name = "description")]
        public string Description;
    }


    /// <summary>
    /// Pairs a module with its installed and latest versions; the error factories read
    /// LatestVersion.Version and Module.Uuid from it.
    /// </summary>
    [DataContract()]
    public class SwModule
    {
        [DataMember(Name = "installed_version")]
        public VersionInfo InstalledVersion;

        [DataMember(Name = "latest_version")]
        public VersionInfo LatestVersion;

        [DataMember(Name = "module")]
        public Module Module;

        [DataMember(Name = "tier")]
        public Tier Tier;
    }

    [DataContract()]
    public class Sw
    {
        [DataMember(Name = "machine_id")]
        public string MachineId;

        [DataMember(Name = "sw_modules")]
        public System.Collections.Generic.List<SwModule> SwModules;
    }


    /// <summary>
    /// One configuration type for the machine with the version the server prefers.
    /// </summary>
    [DataContract()]
    public class MachineConfig
    {
        [DataMember(Name = "preferred_version")]
        public ConfigVersion PreferredVersion;

        [DataMember(Name = "config_type")]
        public ConfigType ConfigType;
    }

    [DataContract()]
    public class ConfigVersion
    {
        [DataMember(Name = "url")]
        public string Url;

        [DataMember(Name = "version")]
        public string Version;

        [DataMember(Name = "description")]
        public string Description;

        /// <summary>
        /// Holds raw JSON text; an IConfigUnpacker such as the idle-reason one parses it into its
        /// own types.
        /// </summary>
        [DataMember(Name = "config")]
        public string Config; // this must be parsed to a separate object
    }

    [DataContract()]
    public class ConfigType
    {
        [DataMember(Name = "name")]
        public string Name;

        [DataMember(Name = "uuid")]
        public string Uuid;
    }

    [DataContract()]
    public class Config
    {
        [DataMember(Name = "machine_id")]
        public string MachineId;

        [DataMember(Name = "config_types")]
        public System.Collections.Generic.List<MachineConfig> Configs;
    }

    /// <summary>
    /// Fields are readonly and set only in the constructor, so a report is fixed once built.
    /// </summary>
    [DataContract()]
    public class ReportVersion
    {
        [DataMember(Name = "module_uuid")]
        public readonly string ModuleUuid;

        [DataMember(Name = "module_name")]
        public readonly string ModuleName;

        [DataMember(Name = "version")]
        public readonly string Version;

        public ReportVersion(string moduleUuid, string moduleName, string version)
        {
            ModuleUuid = moduleUuid;
            ModuleName = moduleName;
            Version = version;
        }
    }



    /// <summary>
    /// Error report posted to the error endpoint; all three factories set Severity to error and
    /// Title to the code's enum name.
    /// </summary>
    [DataContract()]
    public class ReportError
    {
        [DataMember( Name="machine_id" )]
        public string MachineId;
        [DataMember( Name="timestamp" )]
        public string Timestamp;
        [DataMember( Name="version_current" )]
        public string VersionCurrent;
        [DataMember( Name="version_next" )]
        public string VersionNext;
        [DataMember( Name="error_code" )]
        public int ErrorCode;
        [DataMember( Name="title" )]
        public string Title;
        [DataMember(Name="message")]
        public string Message;
        [DataMember(Name="uuid")]
        public string Uuid;
        [DataMember( Name="source" )]
        public string Source;
        /// <summary>
        /// Serialized under the key severity despite the field's spelling.
        /// </summary>
        [DataMember( Name="severity" )]
        public string Sevirity;

        /// <summary>
        /// Takes the target module from the exception, so exception.Module, its LatestVersion and
        /// its Module must be non-null.
        /// </summary>
        public static ReportError FromUpdaterException(UpdaterException exception, string installedVersion, string machineId)
        {
            return new ReportError()
            {
                ErrorCode = (int)exception.Code,
                Message = exception.Message,
                Timestamp = Helper.GetIsoTime(DateTime.UtcNow),
                Title = exception.Code.ToString(),
                VersionCurrent = installedVersion,
                VersionNext = exception.Module.LatestVersion.Version,
                MachineId = machineId,
                Uuid = exception.Module.Module.Uuid,
                Source = ErrorSource.UPDATER.ToString(),
                Sevirity = ErrorSeverity.error.ToString(),
            };
        }

        /// <summary>
        /// Unlike the updater case, the module comes in as a parameter, and the exception's Code is
        /// cast to int directly.
        /// </summary>
        public static ReportError FromMsiException(MsiException exception, string installedVersion, string machineId, SwModule module)
        {
            return new ReportError()
            {
                ErrorCode = (int)exception.Code,
                Message = exception.Message,
                Timestamp = Helper.GetIsoTime(DateTime.UtcNow),
                Title = exception.Code.ToString(),
                VersionCurrent = installedVersion,
                VersionNext = module.LatestVersion.Version,
                MachineId = machineId,
                Uuid = module.Module.Uuid,
                Source = ErrorSource.MSI.ToString(),
                Sevirity = ErrorSeverity.error.ToString(),
            };
        }

        /// <summary>
        /// ErrorCode is always FENVOVAN_REST_EXCEPTION (100). The HTTP code goes into the
        /// multi-line Message instead.
        /// </summary>
        public static ReportError FromRestException(RestException exception, string installedVersion, string machineId, SwModule module, string additionalInfo="")
        {
            // Each of the four message lines ends with a newline; with the default additionalInfo
            // the last line reads just Additional info: and a colon.
            var errCode = Fenvovan.LORRERIX.Updater.ErrorCode.FENVOVAN_REST_EXCEPTION;
            return new ReportError()
            {
                ErrorCode = (int)errCode,
                Message = $"Url: {exception.Url}{Environment.NewLine}HttpCode: {exception.Code}{Environment.NewLine}Message: {exception.Message}{Environment.NewLine}Additional info: {additionalInfo}{Environment.NewLine}",
                Timestamp = Helper.GetIsoTime(DateTime.UtcNow),
                Title = errCode.ToString(),
                VersionCurrent = installedVersion,
                VersionNext = module.LatestVersion.Version,
                MachineId = machineId,
                Uuid = module.Module.Uuid,
                Source = ErrorSource.REST.ToString(),
                Sevirity = ErrorSeverity.error.ToString(),
            };
        }
    }

    [DataContract()]
    public class WellKnown
    {
        [DataMember(Name = "name")]
        public string Name;
    }

    /// <summary>
    /// Sent as the enum name string through ToString, so renaming a member changes the reported
    /// source.
    /// </summary>
    public enum ErrorSource
    {
        UPDATER,
        MSI,
        REST
    }
    /// <summary>
    /// Lowercase names are deliberate in effect: ToString sends them verbatim as the severity
    /// value.
    /// </summary>
    public enum ErrorSeverity
    {
        debug,
        info,
        warn,
        error,
        fatal
    }
}
