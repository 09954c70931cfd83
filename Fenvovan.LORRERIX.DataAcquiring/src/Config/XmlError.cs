/*
 * Holds one error definition as nine string elements for XML serialization, with no parsing, so
 * number-like fields such as Id or CharCount stay text.
 */
using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
	public class XmlError
    {
		[XmlElement(IsNullable = false)]
		public string Class { get; set; }

		[XmlElement(IsNullable = false)]
		public string Id { get; set; }

		[XmlElement(IsNullable = false)]
		public string CharCount { get; set; }

		[XmlElement(IsNullable = false)]
		public string First { get; set; }

		[XmlElement(IsNullable = false)]
		public string Second { get; set; }

		[XmlElement(IsNullable = false)]
		public string MsgString { get; set; }

		/// <summary>
		/// From here on, a null value is written as a nil element instead of being left out like
		/// the six fields above.
		/// </summary>
		[XmlElement(IsNullable = true)]
		public string Valid { get; set; }

		[XmlElement(IsNullable = true)]
		public string Flags { get; set; }

		[XmlElement(IsNullable = true)]
		public string Level { get; set; }
	}
}
