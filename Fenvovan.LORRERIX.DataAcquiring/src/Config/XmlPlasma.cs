/*
 * Holds three string elements, Start, MainRelay and AnalogCurrent, for XML serialization; any
 * element that is null is left out when written.
 */
using System;
using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
	public class XmlPlasma
    {
		[XmlElement(IsNullable = false)]
		public String Start { get; set; }
		
        [XmlElement(IsNullable = false)]
        public String MainRelay { get; set; }

        [XmlElement(IsNullable = false)]
        public String AnalogCurrent { get; set; }
    }
}
