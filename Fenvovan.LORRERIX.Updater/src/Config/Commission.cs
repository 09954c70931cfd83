/*
 * Loads a commission number from an XML file whose root element is commission and whose
 * commission-number child fills the single field.
 */
using System.IO;
using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.Updater.Config
{
    [XmlRoot("commission")]
    public class Commission
    {
        [XmlElement("commission-number")]
        public string CommisionNumber;


        /// <summary>
        /// Reads the named file and deserializes it as one Commission; a missing file or an
        /// unexpected root element makes the serializer or the reader throw.
        /// </summary>
        public static Commission FromXml(string fileName=null)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Commission));
            using (var reader = new StreamReader(fileName))
            {
                return (Commission)serializer.Deserialize(reader);
            }
        }
    }
}
