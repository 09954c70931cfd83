/*
 * Reads the program-wide XML configuration into ProgramSettings and lists the embedded counter
 * resources by name prefix. Deserialize reads from a file path with DTD processing ignored and no
 * XmlResolver, so no DTD or external entity is fetched. Alarms is a list of the empty abstract
 * alarm base whose items are created as DiskAlarm, the one concrete subtype here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
    public class ResourcesLoader
    {
        /// <summary>
        /// Filters the executing assembly's manifest resource names by the counters prefix; returns
        /// an empty array when none match.
        /// </summary>
        public static string[] GetCounterResourceNames()
        {
            var prefix = "Fenvovan.LORRERIX.DataAcquiring.Config.Counters";
            return Assembly.GetExecutingAssembly().GetManifestResourceNames().
                Where(x=>x.StartsWith(prefix)).ToArray();
        }
    }

    [XmlRoot(ElementName = "ProgramSettings")]
    public class ProgramSettings
    {
        public bool Debug { get; set; }

        public bool SaveRawData { get; set; }

        public string Tpy { get; set; }

        public string MainVariable { get; set; }

        public string Ip { get; set; }

        public int Port { get; set; }

        public bool Wcf { get; set; }

        public bool Rabbit { get; set; }


        public int StepTime { get; set; }

        public int StepTimeAdsError { get; set; }

        public int SplitDuration { get; set; }

        public int BufferCount { get; set; }

        public bool SendProcessId { get; set; }

        /// <summary>
        /// Nullable, so an absent element leaves it null instead of 0.
        /// </summary>
        public int? DataSendingIntervalInSeconds { get; set; }

        /// <summary>
        /// Each file name is read from a Settings child element inside the CounterFiles wrapper.
        /// </summary>
        [XmlArray("CounterFiles")]
        [XmlArrayItem(typeof(string), ElementName = "Settings")]
        public List<string> CounterFiles { get; set; }

        /// <summary>
        /// Items are read only as DiskAlarm elements inside the default Alarms wrapper.
        /// </summary>
        [XmlArrayItem(Type = typeof(DiskAlarm))]
        public List<XmlAbstractAlarm> Alarms { get; set; }

        public string ShiftFile { get; set; }

        /// <summary>
        /// Throws if the file cannot be opened or the XML does not fit ProgramSettings; reader and
        /// stream are disposed either way.
        /// </summary>
        public static ProgramSettings Deserialize(string fileName)
        {
            XmlSerializer xs = new XmlSerializer(typeof(ProgramSettings));
            using (StreamReader sr = new StreamReader(fileName))
            using (XmlReader xr = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                return (ProgramSettings)xs.Deserialize(xr);
            }
        }
    }

    public abstract class XmlAbstractAlarm
    {
    }

    [XmlRoot(ElementName = "DiskAlarm")]
    public class DiskAlarm : XmlAbstractAlarm
    {
        public float PercentsOfFreeSpace { get; set; }
        public int MbsOfFreeSpace { get; set; }
    }
}
