/*
 * Accumulates PLC samples into an open record and turns each closed record into a JSON measurement
 * message. LoopCallback archives the raw bytes and has the Fenvovan connector evaluate them. It
 * then merges the result into the open record, calling Send first when the sample reports a
 * splitter. Send serialises the record with the last sample's errors and optional process data,
 * informs the profile callback, and clears the record so the next sample opens a new one. The open
 * record lives in mutable fields between calls, and nothing locks them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Counters.CustomImplementation;
using Fenvovan.LORRERIX.DataAcquiring.Json;
using Fenvovan.LORRERIX.DataAcquiring.Snapshot;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary>
    /// Turns the samples of the PLC loop into "measurement" messages. The counters evaluate each sample; a record
    /// gathers the samples until a splitter counter or an error changes (the sample that changed it opens the next
    /// record) or until it lasts splitDuration. A record is sent when it closes: its start, its duration (the sum of
    /// its samples' durations, each the time since the sample before), the counters of its last sample with the
    /// counters named ...Delta summed over its samples, and the errors.
    /// </summary>
    public class DefaultCallback : ICallback
    {
        private const string DeltaSuffix = "Delta";

        private readonly ISnapshotFileTable _fileTable;
        private readonly IAdsConnector _adsConnector;
        private readonly IFenvovanConnector _fenvovanConnector;
        private readonly IMessageService _messageService;
        private readonly TimeSpan _splitDuration;
        private readonly IProfileCallback _profileCallback;

        /// <summary>
        /// Incremented before use, so the first message carries id 1.
        /// </summary>
        private int _messageId;
        private DateTime _start;
        private TimeSpan _duration;
        private string _splitter;
        /// <summary>
        /// Null between records; a null here makes the next sample open a new record.
        /// </summary>
        private Dictionary<string, object> _data;
        /// <summary>
        /// Null only before the first sample, which is how the first sample is told apart and
        /// reported through OnStart.
        /// </summary>
        private Collected _last;
        private bool _reloadNeeded;

        public JsonPart MachineAssemblyInfoJson { get; }

        public DefaultCallback(ISnapshotFileTable fileTable, IAdsConnector adsConnector, IFenvovanConnector fenvovanConnector,
            Func<List<MachineAssemblyInfo>> machineAssemblyInfoGetter, IMessageService messageService, IErrorLogger errorLogger,
            TimeSpan splitDuration, IProfileCallback profileCallback)
        {
            _fileTable = fileTable;
            _adsConnector = adsConnector;
            _fenvovanConnector = fenvovanConnector;
            _messageService = messageService;
            _splitDuration = splitDuration;
            // A null callback is replaced here, so the later calls need no null checks.
            _profileCallback = profileCallback ?? new DefaultProfileCallback();

            // The getter runs once, so later changes to the assembly list never reach this JSON.
            MachineAssemblyInfoJson = new JsonPart(new JsonBuilder(machineAssemblyInfoGetter().Select(x => (object)new Dictionary<string, object>
            {
                { "Process", x.Process },
                { "ProcessModeNumber", x.ProcessModeNumber },
                { "PowerSupply", x.PowerSupply },
                { "TorchNumber", x.TorchNumber },
                { "LeftTorchNumber", x.LeftTorchNumber },
                { "RightTorchNumber", x.RightTorchNumber },
                { "Lifter", x.Lifter },
                { "ProcOnLifter", x.ProcOnLifter },
                { "ProcessDescription", x.ProcessDescripton }
            }).ToList()).ToJson());
        }

        public void LoopCallback(AdsConnectorCallbackAttributeType sample)
        {
            // The bytes are archived before evaluation, so a sample whose evaluation throws is
            // still in the byte file.
            _fileTable.ByteFile.Write(sample.BinaryData);
            var collected = _fenvovanConnector.EvaluateStep(sample.Duration, sample.BinaryData, sample.Values);

            if (_last == null)
            {
                _profileCallback.OnStart(collected);
            }
            else if (collected.Splitter != null && _data != null)
            {
                // A splitter first closes the record gathered so far, so this sample is merged
                // into the next record; on the first sample there is nothing to close.
                Send();
            }
            _profileCallback.OnCallback(collected);

            if (_data == null)
            {
                // The record starts when its first sample's interval began: timestamp T with
                // duration 100 ms gives T minus 100 ms.
                _start = sample.Timestamp - sample.Duration;
                _duration = TimeSpan.Zero;
                _splitter = collected.Splitter;
                _data = new Dictionary<string, object>();
            }
            foreach (var pair in collected.Data)
            {
                object sum;
                // Keys ending in Delta add to the value already in the record, and all other keys
                // are overwritten so the last sample wins: XDelta 2 then 3 gives 5, Y 2 then 3
                // gives 3.
                _data[pair.Key] = pair.Key.EndsWith(DeltaSuffix) && _data.TryGetValue(pair.Key, out sum) ? Add(sum, pair.Value) : pair.Value;
            }
            _duration += sample.Duration;
            _last = collected;
            _reloadNeeded = sample.ReloadNeeded;

            // With splitDuration 60 s and 100 ms samples, the 600th sample closes the record; a
            // zero splitDuration sends every sample on its own.
            if (_duration >= _splitDuration)
            {
                Send();
            }
        }

        /// <summary>
        /// The sum of two results of one Delta counter: numbers add up, flags (true when flipped) or.
        /// </summary>
        public static object Add(object sum, object value)
        {
            // The type comes from value and sum is cast to it; short operands add as int and are
            // cast back, and any other type simply replaces sum.
            if (value is double) return (double)sum + (double)value;
            if (value is float) return (float)sum + (float)value;
            if (value is int) return (int)sum + (int)value;
            if (value is short) return (short)((short)sum + (short)value);
            if (value is bool) return (bool)sum || (bool)value;
            return value;
        }

        private void Send()
        {
            var messageClient = _messageService.MessageClient;
            // Null when there is no process data connector, which leaves MachineConfiguration null
            // in the message.
            var configuration = _adsConnector.ProcDataConnector?.ReadProcDataAndTrimAfter();
            var json = new JsonBuilder(new Dictionary<string, object>
            {
                { "MachineId", messageClient.MachineId },
                { "ComputerName", messageClient.ComputerName },
                { "MessageId", ++_messageId },
                { "Timestamp", _start },
                { "Duration", _duration },
                { "Splitter", _splitter },
                { "Version", _fenvovanConnector.Version },
                { "Data", _data },
                { "Errors", _last.Errors.Where(x => x != Error.EmptyError()).Select(x => (object)new Dictionary<string, object>
                    {
                        { "Code", x.Id },
                        { "Class", x.Class },
                        { "CharCount", x.CharCount },
                        { "d0", x.First },
                        { "d1", x.Second },
                        { "s0", x.MsgString },
                        { "IsCnc", x.IsCnc }
                    }).ToList() },
                { "MachineConfiguration", configuration == null ? null : new Dictionary<string, object>
                    {
                        { "ProcessData", configuration.ProcessData },
                        { "DrillType", configuration.DrillType }
                    } },
                { "ReloadNeeded", _reloadNeeded }
            }).ToJson();
            // The callback gets the last sample and the record's total duration before the record
            // is cleared.
            _profileCallback.OnSplitterEvent(_last, _duration);
            // Safe to clear now, because the JSON text is already built; the next LoopCallback
            // opens a fresh record.
            _data = null;

            _fileTable.JsonFile.Write(json);
            // The snapshot copy is written before the message is queued under the routing key
            // "measurement".
            messageClient.EnqueueMessage(json, "measurement");
        }
    }
}
