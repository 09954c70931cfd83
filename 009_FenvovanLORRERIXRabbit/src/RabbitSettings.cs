using System.IO;
using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.Rabbit
{
    /// <summary>
    /// The broker connection and the client's timing, read from and written to an XML file
    /// (root element RabbitSettings, one child element per property).
    /// </summary>
    [XmlRoot(ElementName = "RabbitSettings")]
    public class RabbitSettings
    {
        public string HostName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string VirtualHost { get; set; }

        /// <summary>
        /// Milliseconds: how long a connection attempt or a publish confirmation may take, and the wait
        /// before the next connection attempt.
        /// </summary>
        public int ReconnectTimeout { get; set; }

        /// <summary>
        /// Milliseconds the sender waits between two passes over the buffer.
        /// </summary>
        public int TimeBetweenSends { get; set; }

        /// <summary>
        /// True: waiting messages are kept as files (folder SendBuffer in the working directory),
        /// so they outlive the process; false: they are kept in memory.
        /// </summary>
        public bool FileOnlyBuffer { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Optional: a certificate file (PKCS#12 without password, or a DER/PEM certificate) that
        /// names this machine to the cloud; its common name is the client's Cn.
        /// </summary>
        public string CertificateFile { get; set; }

        /// <summary>
        /// Present only for the cloud (MIC) mode; null when the element is missing.
        /// </summary>
        public MicSettings MicSettings { get; set; }

        public static RabbitSettings Deserialize(string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(RabbitSettings));
            using (var reader = new StreamReader(fileName))
            {
                return (RabbitSettings)serializer.Deserialize(reader);
            }
        }

        public void Serialize(string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(RabbitSettings));
            using (var writer = new StreamWriter(fileName))
            {
                serializer.Serialize(writer, this);
            }
        }
    }

    public class MicSettings
    {
        /// <summary>
        /// Seconds per utilization period.
        /// </summary>
        public int UtilPeriod { get; set; }
    }
}
