/*
 * Per-measurement values kept apart from the published output; MessageId is what MonitoringState
 * uses to detect gaps between consecutive measurements.
 */
using Fenvovan.LORRERIX.Mic.Dto;

namespace Fenvovan.LORRERIX.Mic.Services
{
	public class MonitoringInternal
	{
		public int MessageId;
		public bool InchActive;
		public long PlasmaCurrent;
		public long ManualOverride;
		public bool ProgramEnd;

		public MonitoringInternal(Measurement measurement, bool inchActive, long plasmaCurrent, long manualOverride, bool programEnd)
		{
			MessageId = measurement.MessageId;
			InchActive = inchActive;
			PlasmaCurrent = plasmaCurrent;
			ManualOverride = manualOverride;
			ProgramEnd = programEnd;
		}
	}
}
