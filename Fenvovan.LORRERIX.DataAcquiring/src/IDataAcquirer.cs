using System;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary>
    /// The parts of one acquisition: PLC connection, counters, message client and logger.
    /// </summary>
    public interface IDataAcquirer
    {
        IMessageClient MessageClient { get; set; }
        Config.ProgramSettings Settings { get; set; }
        IFenvovanConnector TestConnector { get; set; }
        IFenvovanConnector XlabConnector { get; set; }
        IErrorLogger ErrorLogger { get; set; }
        IAdsConnector Connector { get; set; }
        Snapshot.ISnapshotFileDb SnapshotFileDb { get; set; }
        IProfileCallback ProfileCallback { get; set; }
    }

    /// <summary>
    /// Told about every collected record, about each record that a splitter closes, and about the
    /// first record.
    /// </summary>
    public interface IProfileCallback
    {
        void OnCallback(Collected collected);
        void OnSplitterEvent(Collected collected, TimeSpan duration);
        void OnStart(Collected collected);
        void Reset();
    }
}
