using System;
using System.Collections.Generic;
using System.Linq;
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.DataAcquiring.Snapshot;
using Fenvovan.LORRERIX.Mic.Dto;
using Lorrerix.Tests.DataAcquiring;
using Newtonsoft.Json;
using Xunit;

namespace Lorrerix.Tests.WelraTo
{
    /// <summary>
    /// DefaultCallback on the service's connector pair (PLC stand-in), its measurements read as Mic reads them.
    /// </summary>
    [Collection("PLC")]
    public class DefaultCallbackTests : IMessageService
    {
        private readonly List<Measurement> measurements = new List<Measurement>();

        public IMessageClient MessageClient { get; }

        public DefaultCallbackTests()
        {
            MessageClient = new Recorder(measurements);
        }

        [Fact]
        public void RecordsCloseAtSplitterOrErrorChangesAndAfterSplitDurationWithDeltasSummed()
        {
            var plc = new Plc();
            var pair = plc.Pair();
            var callback = new DefaultCallback(new DummySnapshotFileTable(), pair.Item1, pair.Item2, pair.Item3, this, plc.Logger, TimeSpan.FromHours(1), null);
            // The HMI has not transferred the setup: no process is mounted.
            Assert.Equal("[]", callback.MachineAssemblyInfoJson.ToJson());
            Action step = () => Assert.Null(pair.Item1.EvaluateStep(callback.LoopCallback));

            step();
            plc.Set(".PDC_READ.nPiercePoints=5", ".PDC_READ.lrCuttingLength=1.5");
            step();
            plc.Set(".PDC_READ.nPiercePoints=8", ".PDC_READ.lrCuttingLength=4", ".PDC_READ.nPlasmaCurrent=130");
            step();
            Assert.Empty(measurements);

            // A splitter counter changes: the record before the change goes out, the changing sample opens the next.
            plc.Set(".PDC_READ.nOpMode=2", ".PDC_READ.nPiercePoints=9");
            step();
            var first = Assert.Single(measurements);
            Assert.Equal(1, first.MessageId);
            Assert.Equal(new[] { 1, 4, 2 }, first.Version);
            Assert.Equal(0L, first.Data["OpMode"]);
            Assert.Equal(130L, first.Data["PlasmaCurrent"]);
            Assert.Equal(8L, first.Data["PiercePointsDelta"]);
            Assert.Equal(4.0, first.Data["CuttingLengthDelta"]);
            Assert.Empty(first.Errors);
            Assert.NotNull(first.MachineConfiguration.DrillType);

            // An error change splits too; the next record carries the error.
            plc.Set(".PDC_READ.aMessages[1].bValid=TRUE", ".PDC_READ.aMessages[1].nId=9", ".PDC_READ.aMessages[1].nFlags=3", ".PDC_READ.aMessages[1].sMsg=collision");
            step();
            var second = measurements[1];
            Assert.Equal(2, second.MessageId);
            Assert.Equal("OpMode", second.Splitter);
            Assert.Equal(2L, second.Data["OpMode"]);
            Assert.Equal(1L, second.Data["PiercePointsDelta"]);
            // Records follow each other without gap: each starts where the one before ended.
            Assert.InRange((second.Timestamp - first.Timestamp).TotalSeconds - first.Duration, -0.002, 0.002);

            // A record that lasts SplitDuration goes out with its last sample.
            callback = new DefaultCallback(new DummySnapshotFileTable(), pair.Item1, pair.Item2, pair.Item3, this, plc.Logger, TimeSpan.Zero, null);
            step();
            var third = measurements[2];
            Assert.Equal(1, third.MessageId);
            var error = Assert.Single(third.Errors);
            Assert.Equal(new object[] { 9, 4, true, "collision" }, new object[] { error.Code, error.Class, error.IsCnc, error.s0 });
        }

        private class Recorder : DummyMessageClient, IMessageClient
        {
            private readonly List<Measurement> _measurements;

            public Recorder(List<Measurement> measurements)
            {
                _measurements = measurements;
            }

            void IMessageClient.EnqueueMessage(string message, string data_type)
            {
                Assert.Equal("measurement", data_type);
                _measurements.Add(JsonConvert.DeserializeObject<Measurement>(message));
            }
        }

        public void Dispose()
        {
        }
    }
}
