using System.Collections.Generic;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
	/// <summary>
	/// This class represents one collection. It holds the dictionary of data plus the splitter to mark this collection.
	/// </summary>
	/// <remarks>
	/// The dictionary contains key value pairs.<br/>
	/// The key is normal actual data which can be extended by prefixes and suffixes. Example: position_x<br/>
	/// The key-prefix is typically the name of the ads variable<br/>
	/// The key-suffix is normal actual data too. Suffix can contain characters e.g. gc_station_number_suffix.<br/>
	/// Suffix can contain characters to fit common understanding (UID vs Uid)
	/// </remarks>
	public class Collected
	{
		public Dictionary<string, object> Data { get; set; }
		public string Splitter { get; set; }
		public Error[] Errors { get; set; }

		/// <summary>
		/// Errors starts as an array of errorCount null slots, one per expected error record;
		/// Splitter stays null until set.
		/// </summary>
		public Collected(int errorCount)
		{
			this.Data = new Dictionary<string, object>();
			this.Errors = new Error[errorCount];
		}
	}
}
