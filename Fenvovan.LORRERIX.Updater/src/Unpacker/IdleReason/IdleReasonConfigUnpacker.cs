/*
 * Applies a downloaded idle-reason configuration. The JSON in ConfigVersion.Config is parsed into
 * a version and data envelope. The reasons are then passed to IdleReasonDb, whose returned
 * entries, not the raw JSON, become the XML written for the HMI. When TimeToLock is positive, an
 * external PlcInit tool is also run with that delay. Progress is appended to a local text log.
 */
using System.Diagnostics;
using System.Linq;
using Fenvovan.LORRERIX.Updater.UpdaterClient;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;
using System.Text;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Updater.Unpacker.IdleReason
{
    public class IdleReasonConfigUnpacker : IConfigUnpacker
    {
        /// <summary>
        /// Default database file name, resolved relative to the working directory.
        /// </summary>
        public const string DB = "IdleReasons.db";

        /// <summary>
        /// Holds the reasons between updates; Unpack reads its result back to build the XML.
        /// </summary>
        public readonly IdleReasonDb IdleReasonDb;

        /// <summary>
        /// Relative path, so it resolves against the working directory.
        /// </summary>
        public readonly FileInfo tempFile = new FileInfo("idle_reasons_tmp.xml");
        /// <summary>
        /// Overwritten in full on every successful Unpack.
        /// </summary>
        public readonly string destinationFileName = @"C:\Fenvovan\Hmi\Web\cfg\GlobalReporterIdleReasons.xml";


        public IdleReasonConfigUnpacker(string dbFilename = DB)
        {
            IdleReasonDb = new IdleReasonDb(dbFilename);

        }

        public string GetUniqueIdentifier()
        {
            return "REASONS_FOR_IDLE";
        }

        /// <summary>
        /// Encodes the embedded JSON string as UTF-8 and reads it as a ConfigMessageJson envelope;
        /// the as-cast yields null rather than throwing if the object type differs.
        /// </summary>
        public ConfigMessageJson<IdleReasonConfigJson> Parse(ConfigVersion version)
        {
            var serializer = new DataContractJsonSerializer(typeof(ConfigMessageJson<IdleReasonConfigJson>));
            using (var str = new MemoryStream(Encoding.UTF8.GetBytes(version.Config)))
            {
                str.Seek(0, SeekOrigin.Begin);
                return serializer.ReadObject(str) as ConfigMessageJson<IdleReasonConfigJson>;
            };
        }

        /// <summary>
        /// Appends one timestamped line per call to idle.txt in the working directory, creating the
        /// file if absent.
        /// </summary>
        public void Log(string statement)
        {
            File.AppendAllLines("idle.txt", new string[] { $"{DateTime.Now} {statement}" });
        }

        /// <summary>
        /// Returns false only when the database update yields null; in that case no process is
        /// started and the XML file is left untouched.
        /// </summary>
        public bool Unpack(ConfigVersion configVersion, Client client)
        {
            // parse json
            var idleReasons = Parse(configVersion);

            // unpack json to db to xml
            // get contents from db, because those are better strings
            var idleReasonsResult = IdleReasonDb.UpdateDb(idleReasons);
            // Checked before any side effect, so a failed database update leaves PlcInit and the
            // XML file alone.
            if (idleReasonsResult == null)
            {
                return false; // something bad happened
            }


            // if timeToLock is defined, execute PlcInit.exe so idle timer have at least some value
            if ( idleReasons.Data.TimeToLock > 0 )
            {
                ProcessStartInfo processInfo = new ProcessStartInfo()
                {
                    CreateNoWindow = true,
                    FileName = @"C:\Fenvovan\Hmi\bin\Fenvovan.Hmi.Config.PlcInit.exe",
                    Arguments = $"-idleTimeDelay {idleReasons.Data.TimeToLock}",
                };
                Log($"Executing: {processInfo.FileName} {processInfo.Arguments}");

                Process process = Process.Start(processInfo);
                // Waits at most one second and does not kill the process if it is still running.
                process.WaitForExit(1000);
                try
                {
                    // ExitCode throws if the process has not exited yet, so the catch below turns
                    // a still-running process into a timeout log line.
                    var exitCode = process.ExitCode;
                    Log($"Exit code: {exitCode}");
                }
                catch (Exception)
                {
                    Log($"Timeout during waiting for result!");
                }
                process.Dispose();
            }


            // replace GlobalReporterIdleReasons.xml
            var idleReasonXml = new IdleReasonListXml()
            {
                Reasons = idleReasonsResult.Select(x => new IdleReasonXml()
                {
                    Id = x.UniqueId,
                    Value = x.Content,
                }).ToList(),
            };

            // Serializes into memory first, so the destination is only opened once the whole XML
            // is ready; WriteAllBytes then replaces any existing file.
            using (var str = new MemoryStream())
            {
                var xmlSerializer = new XmlSerializer(typeof(IdleReasonListXml));
                xmlSerializer.Serialize(str, idleReasonXml);

                str.Seek(0, SeekOrigin.Begin);
                var buff = str.ToArray();

                File.WriteAllBytes(destinationFileName, buff);
            };

            Log($"Idle reasons version {configVersion.Version} applied.");
            
            return true;
        }
    }

    /// <summary>
    /// Generic JSON envelope with a Version string and a typed Data payload, matching the keys
    /// Version and Data.
    /// </summary>
    [DataContract()]
    public class ConfigMessageJson<T>
    {
        [DataMember(Name = "Version")]
        public string Version;
        [DataMember(Name = "Data")]
        public T Data;
    }

    /// <summary>
    /// Payload for idle reasons; TimeToLock defaults to 0 when the key is absent.
    /// </summary>
    [DataContract()]
    public class IdleReasonConfigJson
    {
        [DataMember(Name = "TimeToLock")]
        public int TimeToLock;

        [DataMember(Name = "ReasonsForIdle")]
        public List<IdleReasonJson> ReasonsForIdle;
    }

    /// <summary>
    /// Id is a string here, while the written XML uses integer ids taken from the database result
    /// rather than from this object.
    /// </summary>
    [DataContract()]
    public class IdleReasonJson
    {
        [DataMember(Name = "Id")]
        public string Id;

        [DataMember(Name = "Text")]
        public string Text;
    }


    /// <summary>
    /// Produces a global-reporter-idle-reasons root in which each list item is a direct reason
    /// child, with no wrapping list element.
    /// </summary>
    [XmlRoot(ElementName = "global-reporter-idle-reasons")]
    public class IdleReasonListXml
    {
        [XmlElement("reason")]
        public List<IdleReasonXml> Reasons;
    }

    /// <summary>
    /// Serializes as a reason element with an id attribute and the reason text as element content.
    /// </summary>
    public class IdleReasonXml 
    {
        [XmlAttribute(AttributeName = "id")]
        public int Id;

        [XmlText]
        public string Value;
    }
}
