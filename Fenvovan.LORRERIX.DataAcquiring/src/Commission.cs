using System.IO;
using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary>
    /// The commission file of the machine: &lt;commission&gt;&lt;commission-number&gt;.
    /// </summary>
    [XmlRoot("commission")]
    public class Commission
    {
        [XmlElement("commission-number")]
        public string CommisionNumber;

        /// <summary>
        /// Reads ./Config/Commission.xml, next to the service's other settings.
        /// </summary>
        public static Commission FromXmlMic()
        {
            var serializer = new XmlSerializer(typeof(Commission));
            using (var reader = new StreamReader("./Config/Commission.xml"))
            {
                return (Commission)serializer.Deserialize(reader);
            }
        }
    }
}
