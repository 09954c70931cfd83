/*
 * Groups five string elements for a laser source (start, on and ready states, power and frequency)
 * for XML serialization; any element that is null is left out of the output.
 */
using System;
using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
	public class XmlLaser
    {
		[XmlElement(IsNullable = false)]
		public String Start { get; set; }

        [XmlElement(IsNullable = false)]
        public String LaserIsOn { get; set; }

        [XmlElement(IsNullable = false)]
        public String LaserIsReady { get; set; }

        [XmlElement(IsNullable = false)]
        public String Power { get; set; }

        [XmlElement(IsNullable = false)]
        public String Frequency { get; set; }
    }
}
