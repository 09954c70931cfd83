using System;
using System.Collections.Generic;
using Fenvovan.LORRERIX.DataAcquiring.DB;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    /// <summary>
    /// A block of PLC memory read in one go. ReverseIndex holds one property per byte, so Size is
    /// its length.
    /// </summary>
    public interface IAdsSymbol
    {
        string SymbolFullName { get; }
        PlcProperty[] ReverseIndex { get; }
        long IndexGroup { get; }
        long IndexOffset { get; }
        int Size { get; }
    }

    /// <summary>
    /// Connection to the PLC that samples PdcRead each step and hands every sample to a callback.
    /// </summary>
    public interface IAdsConnector
    {
        IAdsSymbol PdcRead { get; }
        IProcDataConnector ProcDataConnector { get; }
        bool IsDebug { get; }
        bool Active { get; }
        bool ReloadNeeded { get; }

        void Connect();
        bool SymbolsInfoChanged();
        Exception EvaluateStep(Action<AdsConnectorCallbackAttributeType> callback);
        void EvaluateInLoop(int cycleTimeInMils, int cycleTimeAdsErrorInMils, Action<AdsConnectorCallbackAttributeType> callback);
        void SimulateInLoop(int cycleTimeInMills, int cycleTimeAdsErrorInMils, Action<AdsConnectorCallbackAttributeType> callback, IFileDb<byte[]> fileReadDb, bool sync = false);
        void Stop();
        byte[] GetCachedData();
    }

    /// <summary>
    /// One sample as the connector passes it to its callback.
    /// </summary>
    public class AdsConnectorCallbackAttributeType
    {
        /// <summary>
        /// True when any variable differs from the previous sample.
        /// </summary>
        public bool Changed { get; set; }
        /// <summary>
        /// Time since the previous step.
        /// </summary>
        public TimeSpan Duration { get; set; }
        public DateTime Timestamp { get; set; }
        /// <summary>
        /// The changed variables, followed by null when fewer than the array length changed.
        /// </summary>
        public PlcProperty[] ChangedVariables { get; set; }
        /// <summary>
        /// The sample, laid out as PdcRead.ReverseIndex describes it.
        /// </summary>
        public byte[] BinaryData { get; set; }
        public Dictionary<string, object> Values { get; set; }
        public bool ReloadNeeded { get; set; }
    }

    public interface IProcDataConnector
    {
        MachineConfiguration ReadProcData();
        /// <summary>
        /// Process data cut down to the process mode entries.
        /// </summary>
        MachineConfiguration ReadProcDataAndTrimAfter();
    }

    /// <summary>
    /// Turns samples into counter records.
    /// </summary>
    public interface IFenvovanConnector : IVersion
    {
        int ExpectedInputLength { get; }
        List<CounterTypes.PlcVariable> DummyPlcVariables { get; }
        ICollection<PlcProperty> LiveVariables { get; }

        Collected EvaluateStep(TimeSpan duration, byte[] binaryData, Dictionary<string, object> plcValues);
    }
}
