/*
 * Holds four string elements, OpMode, ProcessStatus, CycleStart and Process, for XML
 * serialization, apart from XmlPlc; any null entry is left out on write.
 */
using System;
using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
	public class XmlPlcPrefetchedVariables
    {
		[XmlElement(IsNullable = false)]
		public String OpMode { get; set; }

        [XmlElement(IsNullable = false)]
        public String ProcessStatus { get; set; }

        [XmlElement(IsNullable = false)]
        public String CycleStart { get; set; }
        
		[XmlElement(IsNullable = false)]
		public String Process { get; set; }
    }
}
