using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Config;
using Fenvovan.LORRERIX.DataAcquiring.Counters.CustomImplementation;
using Fenvovan.LORRERIX.DataAcquiring.Monitoring;
using TwinCAT.Ads.StandIn;
using Xunit;

namespace Lorrerix.Tests.DataAcquiring
{
    /// <summary>The tests share the process-wide stand-in setting, so they run one at a time.</summary>
    [CollectionDefinition("PLC", DisableParallelization = true)]
    public class PlcCollection
    {
    }

    public class ListLogger : IErrorLogger
    {
        public readonly List<string> Lines = new List<string>();

        public void Log(string message, ErrorLevel errorLevel = ErrorLevel.Error)
        {
            lock (Lines) Lines.Add(errorLevel + " " + message);
        }

        public void Log(string message, Exception ex, ErrorLevel errorLevel = ErrorLevel.Error)
        {
            Log(message + " " + ex, errorLevel);
        }
    }

    /// <summary>
    /// A PLC of its own: the shipped project file copied into a new folder (the stand-in keeps its memory beside it,
    /// empty at first) and the sample program settings pointing at it.
    /// </summary>
    public class Plc
    {
        public static readonly string Output = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly ProcDataDescriptor Descriptor = new ProcDataDescriptor(".sHmi2Com.sProcData", ".sHmi2Com.sMacSetup.asDrillMode");
        public static readonly Dictionary<ProcessWithModeNumber, string> ProcessNames =
            Fenvovan.LORRERIX.DataAcquiring.Config.ProcessNames.ProcessNamesAsDict(Path.Combine(Output, "Config", "ProcessNames.xml"));
        public readonly ProgramSettings Settings;
        public readonly ListLogger Logger = new ListLogger();

        public Plc(bool debug = false)
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lorrerix-" + Guid.NewGuid().ToString("N")));
            Settings = ProgramSettings.Deserialize(Path.Combine(Output, "Config", "ProgramSettings.xml"));
            Settings.Debug = debug;
            Settings.Tpy = Path.Combine(folder.FullName, "Plc.tpy");
            File.Copy(Path.Combine(Output, "Config", "Plc.tpy"), Settings.Tpy);
            Environment.SetEnvironmentVariable(StandInPlc.Setting, Settings.Ip + ":" + Settings.Port + "=" + Settings.Tpy);
        }

        /// <summary>Writes values given as "name=value" into the PLC while it runs.</summary>
        public void Set(params string[] assignments)
        {
            var plc = StandInPlc.Find(Settings.Ip, Settings.Port);
            foreach (var assignment in assignments)
            {
                var parts = assignment.Split('=');
                plc.Set(parts[0], parts[1]);
            }
        }

        /// <summary>The connector pair as the service builds it, from the shipped counters and the sample files.</summary>
        public Tuple<IAdsConnector, IFenvovanConnector, Func<List<MachineAssemblyInfo>>> Pair(params IAlarm[] alarms)
        {
            return FenvovanConnectorHelper.GetBestConnectorPair(Settings, Fenvovan.LORRERIX.DataAcquiring.Config.Settings.FromResources(),
                Descriptor, AlarmFactory.GetAlarms(Logger, Settings.Alarms).Concat(alarms).ToArray(), Logger, ProcessNames);
        }

        /// <summary>One step: the sample read and the record the counters make of it; changed names upper-cased.</summary>
        public static Collected Step(Tuple<IAdsConnector, IFenvovanConnector, Func<List<MachineAssemblyInfo>>> pair, out List<string> changed)
        {
            Collected collected = null;
            List<string> names = null;
            var error = pair.Item1.EvaluateStep(x =>
            {
                names = x.Changed ? x.ChangedVariables.TakeWhile(v => v != null).Select(v => v.Name.ToUpper()).ToList() : new List<string>();
                collected = pair.Item2.EvaluateStep(x.Duration, x.BinaryData, x.Values);
            });
            if (error != null)
            {
                throw error;
            }
            changed = names;
            return collected;
        }
    }
}
