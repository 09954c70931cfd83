/*
 * An XML-bound pair: id is read from an attribute and value from a child element.
 */
using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
    public class Resource
    {
        [XmlAttribute("id")]
        public string Id;

        [XmlElement("value")]
        public string Value;
    }
}
