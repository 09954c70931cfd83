/*
 * Holds two string elements, Start and FlameOn, that are read from or written to XML.
 */
using System;
using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
	public class XmlOxy
    {
		[XmlElement(IsNullable = false)]
		public String Start { get; set; }

        [XmlElement(IsNullable = false)]
        public String FlameOn { get; set; }
    }
}
