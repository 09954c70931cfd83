/*
 * Holds a single Start string element, which is left out of the output when null.
 */
using System;
using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
	public class XmlPunch
    {
		[XmlElement(IsNullable = false)]
		public String Start { get; set; }
    }
}
