/*
 * Extends XmlPlc with Type and VariableName string elements and a ForceNumericValue flag that is
 * written only when true.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using TwinCAT.Ads;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
	public class XmlPlcCounter : XmlPlc
    {
		[XmlElement(IsNullable = false)]
		public String Type { get; set; }
		
        [XmlElement(IsNullable = false)]
        public String VariableName { get; set; }
        
        [DefaultValue(false)]
        public Boolean ForceNumericValue { get; set; }
    }
}
