/*
 * Maps a Symbol XML element: its text becomes the name, and the optional and sparse attributes
 * default to false.
 */
using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
    [XmlRoot(ElementName = "Symbol")]
    public class XmlSymbol
    {
        [XmlText]
        public string Name;
        [XmlAttribute("optional")]
        public bool Optional = false;
        [XmlAttribute("sparse")]
        public bool Sparse = false;

        /// <summary>
        /// Lets a bare string stand in for a symbol with both flags false.
        /// </summary>
        public static implicit operator XmlSymbol(string name)
        {
            return new XmlSymbol { Name = name };
        }

    }
}
