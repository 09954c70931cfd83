using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Config;
using Fenvovan.LORRERIX.DataAcquiring.Counters;
using Fenvovan.LORRERIX.DataAcquiring.DB;
using Xunit;

namespace Lorrerix.Tests.DataAcquiring
{
    [Collection("PLC")]
    public class SamplesAndMetricsTests
    {
        [Fact]
        public void RawSamplesAreStoredAndReplayedThroughTheCounters()
        {
            var plc = new Plc();
            var pair = plc.Pair();
            var folder = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "lorrerix-" + Guid.NewGuid().ToString("N")));
            var store = new ByteFileDatabase(folder, true);
            // Each loop sets the pierce point count in the PLC and then stores the binary image of
            // one sampling step.
            foreach (var piercePoints in new[] { 4, 9, 12 })
            {
                plc.Set(".PDC_READ.nPiercePoints=" + piercePoints);
                pair.Item1.EvaluateStep(x => store.Write(x.BinaryData));
            }
            // The writing store is released before a second store opens the same folder.
            store.Release();

            // A store opened on the folder reads the records already there.
            var replayed = new List<string>();
            // Opened with false on the existing folder, the store reads the three records just
            // written, starting from the first one (0).
            var reader = new ByteFileDatabase(folder, false).GetDataReader(0);
            pair.Item1.SimulateInLoop(0, 0, x =>
            {
                var collected = pair.Item2.EvaluateStep(x.Duration, x.BinaryData, x.Values);
                replayed.Add(collected.Data["PiercePoints"] + "/" + collected.Data["PiercePointsDelta"]);
            }, reader, true);
            // The delta is measured from the previous sample: 0 at the start, then 9 - 4 = 5 and
            // 12 - 9 = 3.
            Assert.Equal(new[] { "4/0", "9/5", "12/3" }, replayed);
            // The replay consumed every stored record.
            Assert.False(reader.HasNext());
        }

        [Fact]
        public void CustomCountersEvaluateWithTheirOwnArguments()
        {
            var id = PlcPropertyFactory.GetProperty(typeof(int));
            id.Offset = 2;
            var level = PlcPropertyFactory.GetProperty(typeof(short));
            var step = new BdeCollectorStep(TimeSpan.Zero, new MachineState(new byte[] { 4, 0 }.Concat(BitConverter.GetBytes(70000)).ToArray()), null, null);
            Func<string, PlcVersion, Errors, object> evaluate = (function, version, errors) =>
            {
                var counter = HelperFunctions.GetCustomCounter(function, function, version, errors, null, null, null, null, null, null);
                return counter.Evaluate(counter, step);
            };

            // A call that builds no table counter first, then one that reads its own PLC version.
            Assert.Empty((System.Collections.IEnumerable)evaluate("ActiveProcesses", null, null));
            // The PlcVersion counter reads the short at offset 0 of the sample, 4, and returns it
            // in a list.
            Assert.Equal(new object[] { (short)4 }, (List<object>)evaluate("PlcVersion", new PlcVersion(1, new[] { level }), null));
            // A slot's 32-bit error code.
            var slot = new Errors(1, new[] { level }, new[] { id }, null, null, null, null, null, null, null);
            // 70000 lies above the short range, so the result shows the slot reads the full 32-bit
            // code at offset 2.
            Assert.Equal(70000, evaluate("Alarm1Code", null, slot));
        }

        [Fact]
        public void ProcessCpuAndIoFiguresGrowWithTheWork()
        {
            var counters = new[] { "xlab_process_3", "xlab_process_4", "xlab_process_5" }
                .Select(x => HelperFunctions.GetCustomCounter(x, x, null, null, null, null, null, null, null, null)).ToList();
            var io = new ProcessIoCounters();
            // A first evaluation of the three counters is made before the work starts.
            counters.ForEach(x => x.Evaluate(x, null));
            var before = io.Next();

            var work = DateTime.UtcNow;
            var sum = 0.0;
            // About 300 ms of busy arithmetic; the sum feeds each step, which keeps the loop doing
            // real work.
            while (DateTime.UtcNow - work < TimeSpan.FromMilliseconds(300))
            {
                sum += Math.Sqrt(sum + 1);
            }
            // 100000 bytes are written so the write transfer count must grow by at least that
            // much.
            File.WriteAllBytes(Path.Combine(Path.GetTempPath(), "lorrerix-io-" + Guid.NewGuid().ToString("N")), new byte[100000]);

            var after = io.Next();
            var times = counters.Select(x => (TimeSpan)x.Evaluate(x, null)).ToList();
            // This process's user time, the machine's time and this process's cycles.
            Assert.InRange(times[0].TotalMilliseconds, 150, 10000);
            Assert.True(times[1] > TimeSpan.Zero);
            Assert.True(times[2] > TimeSpan.Zero);
            // The upper bound of 100 MB leaves room for other writes made by the process in the
            // meantime.
            Assert.InRange(after.WriteTransferCount - before.WriteTransferCount, 100000ul, 100000000ul);
            Assert.True(after.WriteOperationCount > before.WriteOperationCount);
        }
    }
}
