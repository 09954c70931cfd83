/*
 * Extends the XmlPlc settings with a CustomEnum string element, which is left out of serialized
 * XML when null.
 */
using System;
using System.Xml.Serialization;
using TwinCAT.Ads;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
	public class XmlCustomCounter : XmlPlc
    {
        [XmlElement(IsNullable = false)]
        public String CustomEnum { get; set; }
    }
}
