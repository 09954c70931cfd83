/*
 * Reads updater REST settings from an XML file with a RestSettings root. Each property maps to a
 * child element of the same name.
 */
using System.IO;
using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.Updater.Config
{
    [XmlRoot( ElementName="RestSettings" )]
    public class RestSettings
    {
        public string Host { get; set; }
        public string UpdaterUpgradeCode { get; set; }
        public string CertificateHost { get; set; }
        public string CertificateSerialNumber { get; set; }
        /// <summary>
        /// Nullable, so an XML file without an UpdateBinaries element leaves it null,
        /// distinguishable from an explicit false.
        /// </summary>
        public bool? UpdateBinaries { get; set; }

        /// <summary>
        /// Opens the file and deserializes it in one pass; the reader is disposed before the result
        /// is returned.
        /// </summary>
        public static RestSettings Deserialize(string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(RestSettings));
            using (var reader = new StreamReader(fileName))
            {
                return (RestSettings) serializer.Deserialize(reader);
            }
        }
    }
}
