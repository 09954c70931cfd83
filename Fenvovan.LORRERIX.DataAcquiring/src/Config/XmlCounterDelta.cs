/*
 * Extends the XmlPlc settings with one CounterName element for XML serialization.
 */
namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
	using System;
	using System.Xml.Serialization;
	using TwinCAT.Ads;
	
	public class XmlCounterDelta : XmlPlc
	{
    	[XmlElement(IsNullable = false)]
    	public String CounterName { get; set; }
	}
}
