/*
 * Returns a new DummySnapshotFileTable on every call, ignoring both arguments.
 */
namespace Fenvovan.LORRERIX.DataAcquiring.Snapshot
{
	public class DummySnapshotFileDb : ISnapshotFileDb
	{
		public ISnapshotFileTable GetFileDb(SnapshotTestCase testCase, bool stringAsBase64 = true)
		{
			return new DummySnapshotFileTable();
		}
	}
}
