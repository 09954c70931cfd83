using System.Collections.Generic;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
	/// <summary>
	/// Value-object which contains all relevant machine specific Ads-values.
	/// </summary>
	public class MachineConfiguration
	{
		/// <summary>
		/// Process data values of the machine.<br />
		/// <br />
		/// Subset of the key-value-pairs of the collection of
		/// AdsRead: OP (normal use case) or Manual (else).<br />
		/// <br />
		/// Example:<br />
		/// (starttime, value), (op_manual, value), ...
		/// </summary>
		public KeyValuePair<string, object>[] ProcessData { get; }

		/// <summary>
		/// Static machine data.<br />
		/// <br />
		/// Example:<br />
		/// gc_machine_type_uid, gc_machine_uid, drill qualities and final drill diameters of all drills
		/// </summary>
		public object[] DrillType { get; }

		/// <summary>
		/// Both arrays are stored by reference without copying, so later changes by the caller to
		/// either array show through this object.
		/// </summary>
		public MachineConfiguration(KeyValuePair<string, object>[] processData, object[] drillType)
		{
			this.ProcessData = processData;
			this.DrillType = drillType;
		}
	}
}
