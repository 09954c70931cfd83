/*
 * Maps an XML version-information document onto HMI and PLC version numbers, using the element
 * names given by the XmlElement attributes. A generic helper reads any XmlSerializer-compatible
 * type from a file.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
namespace Fenvovan.LORRERIX.DataAcquiring
{
    [XmlRoot("version-information")]
    public class HmiVersion
    {
        /// <summary>
        /// Missing integer elements stay 0 and missing string elements stay null; non-numeric text
        /// in an integer element makes deserialization fail.
        /// </summary>
        [XmlElement("hmi-interface")]
        public int HmiInterface { get; set; }
        [XmlElement("hmi-major")]
        public int HmiMajor { get; set; }
        [XmlElement("hmi-minor")]
        public int HmiMinor { get; set; }
        [XmlElement("hmi-patch")]
        public int HmiPatch { get; set; }
        [XmlElement("hmi-special")]
        public string HmiSpecial { get; set; }
        [XmlElement("plc-interface")]
        public int PlcInterface { get; set; }
        [XmlElement("plc-version")]
        public int PlcVersion { get; set; }
        [XmlElement("plc-subversion")]
        public int PlcSubVersion { get; set; }
        [XmlElement("plc-patchversion")]
        public int PlcPatch { get; set; }
        [XmlElement("plc-specialversion")]
        public string PlcSpecial { get; set; }

        /// <summary>
        /// FileMode.Open throws if the file is missing.
        /// </summary>
        public static T Deserialize<T>(string filename) where T : class
        {
            var ser = new XmlSerializer(typeof(T));

            using (FileStream fs = new FileStream(filename, FileMode.Open))
            {
                // DTDs are skipped rather than processed, and with no resolver the reader fetches
                // no external entities or schemas.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                using (XmlReader reader = XmlReader.Create(fs, settings))
                {
                    // Deserialize throws InvalidOperationException when the XML does not match T.
                    return ser.Deserialize(reader) as T;
                }
            }
        }
    }
}
