/*
 * Has the same shape as the delta entry: XmlPlc settings plus a CounterName string element.
 */
namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
	using System;
	using System.Xml.Serialization;
	using TwinCAT.Ads;
	
	public class XmlCounterIsZero : XmlPlc
	{
    	[XmlElement(IsNullable = false)]
    	public String CounterName { get; set; }
	}
}
