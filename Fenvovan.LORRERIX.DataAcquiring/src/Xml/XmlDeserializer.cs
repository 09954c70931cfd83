/*
 * Reads an XML file into an object of type T using XmlSerializer. Its reader rejects any DTD and
 * resolves no external resources, and the file is closed once reading ends.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.DataAcquiring.Xml
{
    public class XmlDeserializer
    {
        public static T Deserialize<T>(string fileName)
        {

            XmlSerializer reader = new XmlSerializer(typeof(T));
            using (StreamReader file = new StreamReader(fileName))
            using (XmlReader xmlReader = XmlReader.Create(file, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                return (T)reader.Deserialize(xmlReader);
            }
        }
    }
}
