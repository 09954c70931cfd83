/*
 * Loads ProgramSettings from the Config folder beside the executable, overrides two of its values,
 * and lets GetBestConnectorPair build the two halves of the pair. Item1 delivers one sample per
 * step through a callback, and Item2 turns that sample's duration, binary data and values into
 * named counters. Three steps run in a row, and each step's output is printed inside its callback.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Config;

namespace Examples
{
    /// <summary>
    /// Builds the PLC connector and its counters on the sample project file (debug connector, generated samples),
    /// runs a few steps and prints the counters of each.
    /// </summary>
    public static class DataAcquiringExample
    {
        public static void Run()
        {
            var config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config");
            var programSettings = ProgramSettings.Deserialize(Path.Combine(config, "ProgramSettings.xml"));
            // Set after deserializing, so this value replaces whatever Debug the file holds.
            programSettings.Debug = true;
            programSettings.Tpy = Path.Combine(config, "Plc.tpy");
            var logger = new ConsoleErrorLogger();
            var pair = FenvovanConnectorHelper.GetBestConnectorPair(programSettings, Settings.FromResources(),
                new ProcDataDescriptor(".sHmi2Com.sProcData", ".sHmi2Com.sMacSetup.asDrillMode"),
                AlarmFactory.GetAlarms(logger, programSettings.Alarms), logger,
                ProcessNames.ProcessNamesAsDict(Path.Combine(config, "ProcessNames.xml")));
            Console.WriteLine("Counter version " + string.Join(".", pair.Item2.Version));
            for (int step = 1; step <= 3; step++)
            {
                pair.Item1.EvaluateStep(sample =>
                {
                    var collected = pair.Item2.EvaluateStep(sample.Duration, sample.BinaryData, sample.Values);
                    // Counts only the entries before the first null, so [a, b, null, c] counts 2;
                    // a null Splitter prints as "-".
                    Console.WriteLine("Step {0}: {1} variables changed, splitter {2}", step,
                        sample.ChangedVariables.TakeWhile(x => x != null).Count(), collected.Splitter ?? "-");
                    foreach (var counter in collected.Data)
                    {
                        // Strings are IEnumerable as well, so they are excluded to print whole
                        // rather than char by char; any other sequence prints in brackets, e.g. an
                        // int[] {3, 5} as [3, 5].
                        var list = counter.Value as IEnumerable;
                        Console.WriteLine("  {0} = {1}", counter.Key, list == null || counter.Value is string
                            ? counter.Value : "[" + string.Join(", ", list.Cast<object>()) + "]");
                    }
                });
            }
        }
    }
}
