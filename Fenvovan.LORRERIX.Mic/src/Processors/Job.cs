/*
 * Aggregates the stream of monitoring messages that make up one running job and turns them into a
 * JobOut. The constructor fixes the start, first duration and operator; each Update then feeds the
 * same message into the status, time slot, hole, amperage, counter, program name, inch, homing and
 * feed-override aggregators. CreateJobOut reads a snapshot of those aggregators and can be called
 * repeatedly, for progress reports and for the final one. The job number comes from GetStableHash,
 * so each report of a job carries the same number while its inputs are unchanged.
 */
using Fenvovan.LORRERIX.Mic.DtoOut;
using Fenvovan.LORRERIX.Mic.Generics;
using Fenvovan.LORRERIX.Mic.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Fenvovan.LORRERIX.Mic.Processors
{
    public class Job
    {
        private FullStatus _fullStatus;
        private TimeSlotInfo _timeSlotInfo;
        private HoleJob _holeJob;
        private AddDelta<double> _cuttingLengtJob;
        private AddDelta<double> _piercePoints;
        private MinMaxRecorder<long> _manualOverride;
        private MinMaxRecorder<long> _actualAmperage; 
        private SetIfNoneProperty<string> _partProgramName;
        private OrProperty<bool> _inchActive;
        private AndProperty<bool> _onlyHoming;
        private OperatorLoggedInData _operator;
        public bool IsOnlyHoming;

        /// <summary>
        /// Hashes "machineId-start-programName" with MD5 into 32 lowercase hex characters; the
        /// program name is the first non-null one seen, so it does not change once set.
        /// </summary>
        public string GetStableHash()
        {
            // Uses machine id, job start and part program name
            var stableHashString = $"{_fullStatus.LastMessage.Public.MachineId}-{_timeSlotInfo.Start}-{_partProgramName.Value}";
            byte[] hashBytes = Encoding.UTF8.GetBytes(stableHashString);
            using (var md5 = MD5.Create())
            {
                var hashOutput = md5.ComputeHash(hashBytes);
                return BitConverter.ToString(hashOutput).Replace("-", "").ToLower();
            }
        }

        public Job(MonitoringParsed currentMessage, TimeSpan currentMessageDuration, OperatorLoggedInData operatorInfo)
        {
            _fullStatus = new FullStatus();
            
            var start = currentMessage.Public.EventTimestampStart;
            // The time slot initially ends one message duration after the first message's start.
            var end = start + currentMessageDuration;
            _timeSlotInfo = new TimeSlotInfo(start, end, currentMessageDuration, currentMessage);

            _holeJob = new HoleJob();
            // With SkipZero, samples of 0 or less do not count toward Min and Max, so
            // ActualAmperage reports the highest positive current, or 0 if there was none.
            _actualAmperage = new MinMaxRecorder<long>() {SkipZero = true};

            _cuttingLengtJob = new AddDelta<double>();
            _piercePoints = new AddDelta<double>();
            _partProgramName = new SetIfNoneProperty<string>();
            _inchActive = new OrProperty<bool>();
            _onlyHoming = new AndProperty<bool>();
            _manualOverride = new MinMaxRecorder<long>() {SkipZero = true};
            _operator = operatorInfo;
            // Update keeps IsOnlyHoming true while every message so far was homing.
            IsOnlyHoming = false;
        }

        public void Update(MonitoringParsed currentMessage, TimeSpan currentMessageDuration)
        {
            _fullStatus.UpdateJob(currentMessage, currentMessageDuration);
            _timeSlotInfo.Update(currentMessage, currentMessageDuration);
            _holeJob.ProcessMessage(currentMessage.Public.EventTimestampStart, currentMessageDuration, currentMessage.Status.StatusType);
            _actualAmperage.Update(currentMessage.Internal.PlasmaCurrent, currentMessageDuration);
            // The counters are summed only where positive, so a 0 or negative counter value leaves
            // the total unchanged.
            _cuttingLengtJob.Update(currentMessage.Public.Counters["CuttingLength"]);
            _piercePoints.Update(currentMessage.Public.Counters["PiercePoints"]);
            _partProgramName.Update(currentMessage.Public.PartProgram.Filename);
            _inchActive.Update(currentMessage.Internal.InchActive);
            _onlyHoming.Update(currentMessage.Status.Homing);
            // Copied after the AND update so that the value read by the processor already includes
            // this message.
            IsOnlyHoming = _onlyHoming.Value;
            _manualOverride.Update(currentMessage.Internal.ManualOverride, currentMessageDuration);
        }

        public JobOut CreateJobOut(string jobStatus)
        {
            var jobOut = new JobOut
            {
                MachineId = _timeSlotInfo.Message.Public.MachineId,
                JobTimestampStart = _timeSlotInfo.Start,
                ActualAmperage = _actualAmperage.Max,
                PiercePoints = _piercePoints.Value,
                AvgTimePerHole = _holeJob.GetAverageTime(),
                CuttingLength = _cuttingLengtJob.Value,
                Timestamp = _timeSlotInfo.Start,
                LastActiveTime = _timeSlotInfo.End
            };

            jobOut.States = _fullStatus.States().Select(x => StateJobOut.FromStateOut(x)).ToList();

            jobOut.ActualTime = (decimal) _timeSlotInfo.TimeSlotDuration.TotalSeconds;
            jobOut.PartProgramName = _partProgramName.Value;
            jobOut.InchActive = _inchActive.Value;
            // FeedRate becomes the Min, Max and time-weighted Avg of the manual override, with
            // samples of 0 or less left out of Min and Max.
            jobOut.FeedRate = _manualOverride.ToDictionary();
            jobOut.ProgramInstanceId = null;
            jobOut.Operator = _operator;
            jobOut.JobNumber = GetStableHash();
            jobOut.Status = jobStatus;
            // The remaining collections are sent empty, and Metadata comes from a fresh EventData,
            // so it holds PlateSize 0 and three empty lists.
            jobOut.ProcessVariables = new List<string>();
            jobOut.ProcessData = new Dictionary<string, object>();
            jobOut.Metadatas = new List<EventData>();
            jobOut.PlanIds = new List<string>();
            jobOut.Plans = new List<string>();
            jobOut.AuxiliaryFunctions = new List<string>();
            jobOut.Metadata = new EventData().GetEventDataOut();

            return jobOut;
        }

    }
}
