/*
 * Carries one job report as it is serialized to JSON by JobProcessor.SendJob; Job.CreateJobOut
 * fills it.
 */
using Fenvovan.LORRERIX.Mic.Constants;
using Fenvovan.LORRERIX.Mic.DtoOut;
using System;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Mic.Processors
{
    public class JobOut
    {
        /// <summary>
        /// These defaults set the message kind and version, so every report carries them without
        /// Job assigning them.
        /// </summary>
        public string MessageType = MessageTypes.CuttingJob;
        public string MachineId;
        public string JobNumber;
        public string PartProgramName;
        public string ProgramInstanceId;
        public DateTime JobTimestampStart;
        /// <summary>
        /// Length of the job's time slot in seconds; SendJob adds it to Timestamp to get the job's
        /// end for metrics.
        /// </summary>
        public decimal ActualTime;
        public double PiercePoints = 0;
        /// <summary>
        /// Never assigned. The amperage maximum is published through ActualAmperage.
        /// </summary>
        public int PlasmaAmperageActual = 0;
        public string MessageVersion = MessageVersions.JobLatest;
        public double PlannedTime = 0;
        public Dictionary<string, object> Metadata;
        public List<EventData> Metadatas;
        public List<string> PlanIds;
        public List<StateJobOut> States;
        public List<string> Plans;
        public long ActualAmperage;
        public List<string> AuxiliaryFunctions;
        public Dictionary<string, object> ProcessData;
        public List<string> ProcessVariables;
        /// <summary>
        /// Holds the keys Min, Max and Avg from the manual override recorder.
        /// </summary>
        public Dictionary<string, object> FeedRate;
        public double AvgTimePerHole;
        public OperatorLoggedInData Operator;
        public bool InchActive;
        public double CuttingLength;
        public DateTime LastActiveTime;
        /// <summary>
        /// Same value as JobTimestampStart, the time slot start.
        /// </summary>
        public DateTime Timestamp;
        public String Status;
        public string Version = MessageVersions.JobLatest;
    }
}
