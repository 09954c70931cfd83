/*
 * Holds the base settings that the counter entries inherit: a Name element plus four flags.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
	public class XmlPlc
    {
		[XmlElement(IsNullable = false)]
		public String Name { get; set; }
		
        /// <summary>
        /// DefaultValue(false) makes XmlSerializer skip writing a flag that is false, so only true
        /// flags appear in the output.
        /// </summary>
        [DefaultValue(false)]
        public Boolean Splitter { get; set; }

        [DefaultValue(false)]
        public Boolean WriteToStatus { get; set; }

        [DefaultValue(false)]
        public Boolean WriteToLog { get; set; }

        [DefaultValue(false)]
        public Boolean Optional { get; set; }
    }
}
