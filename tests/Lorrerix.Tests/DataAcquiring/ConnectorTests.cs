using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Config;
using Fenvovan.LORRERIX.DataAcquiring.Monitoring;
using Lorrerix.Tests.WelraTo;
using Xunit;

namespace Lorrerix.Tests.DataAcquiring
{
    [Collection("PLC")]
    public class ConnectorTests
    {
        [Fact]
        public void PairOnStandInCountsWhatThePlcHolds()
        {
            var plc = new Plc();
            // Lifter 2, process slot 1 gets process 2, mode number 79 and torch 3. Once the setup
            // transfer is flagged, these come back below as the assembly 2, 1, 2, 79, 3.
            plc.Set(".sAdr2Com.asLifterAssembly[2].asProcOnLifter[1].e_Process=2", ".sAdr2Com.asLifterAssembly[2].asProcOnLifter[1].bytProcessModeNumber=79",
                ".sAdr2Com.asLifterAssembly[2].asProcOnLifter[1].bytTorchNumber=3");
            var pair = plc.Pair();
            Assert.Equal(new short[] { 1, 4, 2 }, pair.Item2.Version);
            // The message slots' members appear among the live variables under upper-cased names,
            // although the Set calls use mixed case.
            Assert.Contains(pair.Item2.LiveVariables, x => x.Name == ".PDC_READ.AMESSAGES[1].BVALID");
            Assert.Contains(pair.Item2.LiveVariables, x => x.Name == ".PDC_READ.AMESSAGES[1].NFLAGS");
            Assert.Contains(pair.Item2.LiveVariables, x => x.Name == ".PDC_READ.AMESSAGES[1].NLEVEL");
            // Until the HMI has transferred the setup, no process counts as mounted.
            Assert.Empty(pair.Item3());
            plc.Set(".sHmi2Com.sMacSetup.bSetupTransferDone=TRUE");
            var assembly = Assert.Single(pair.Item3());
            Assert.Equal(new short[] { 2, 1, 2, 79, 3 }, new[] { assembly.Lifter, assembly.ProcOnLifter, assembly.Process, assembly.ProcessModeNumber, assembly.TorchNumber });
            Assert.Equal("R-505", assembly.ProcessDescripton);

            // The result of this first step is dropped. It gives the next step a sample to compare
            // with, so the changed list below holds only what the Set in between altered, and
            // .PDC_READ.nOpModeState, left alone, is missing from it.
            Plc.Step(pair, out var changed);
            plc.Set(".PDC_READ.nOpMode=2", ".PDC_READ.bCycleStart=TRUE", ".PDC_READ.nProcess=2", ".PDC_READ.nProcessStatus=3",
                ".PDC_READ.sFilename=PART_0001.CNC", ".PDC_READ.nPiercePoints=5", ".PDC_READ.lrCuttingLength=12.5",
                ".sCom2Hmi.sCmd.sPlasma.asPowerSupply[3].bPlasmaRemoteOn=TRUE");
            var collected = Plc.Step(pair, out changed);
            Assert.Contains(".PDC_READ.SFILENAME", changed);
            Assert.Contains(".SCOM2HMI.SCMD.SPLASMA.ASPOWERSUPPLY[3].BPLASMAREMOTEON", changed);
            Assert.DoesNotContain(".PDC_READ.NOPMODESTATE", changed);
            // The first changed splitter in counter order names the record.
            Assert.Equal("OpMode", collected.Splitter);
            Assert.Equal("PART_0001.CNC", collected.Data["Filename"]);
            Assert.Equal((short)2, collected.Data["Process"]);
            // Op mode 2, process status 3 and cycle start give machine status 2 and working status
            // 3, the same row as in the status table of the counter rule tests.
            Assert.Equal(2, collected.Data["MachineStatus"]);
            Assert.Equal(3, collected.Data["WorkingStatus"]);
            Assert.Equal(3, collected.Data["CurrentProcess"]);
            // The delta is 5, the whole count set in this step.
            Assert.Equal(5, collected.Data["PiercePointsDelta"]);
            // Only power supply 3 was switched on, so of the four entries, one per supply in index
            // order, the third is true.
            Assert.Equal(new object[] { false, false, true, false }, (List<object>)collected.Data["PlasmaRemoteOn"]);

            plc.Set(".PDC_READ.nPiercePoints=8", ".PDC_READ.lrCuttingLength=20", ".PDC_READ.nPlasmaCurrent=130");
            collected = Plc.Step(pair, out changed);
            // No splitter variable changes in this step, so the record has no splitter. The deltas
            // are taken against the previous step's values: 8 - 5 = 3 pierce points and 20 - 12.5
            // = 7.5 cutting length.
            Assert.Null(collected.Splitter);
            Assert.Equal(3, collected.Data["PiercePointsDelta"]);
            Assert.Equal(7.5, collected.Data["CuttingLengthDelta"]);
            Assert.Equal(false, collected.Data["PlasmaCurrentIsZero"]);

            // A string counts as changed where it differs up to its end, however long it is.
            plc.Set(@".PDC_READ.sFilename=C:\Fenvovan\Programs\2026\Customer-Order-4711\PART_0001.CNC");
            collected = Plc.Step(pair, out changed);
            // Only the filename differs, and that change alone makes Filename the splitter.
            Assert.Equal(new[] { ".PDC_READ.SFILENAME" }, changed);
            Assert.Equal("Filename", collected.Splitter);

            plc.Set(".sHmi2Com.sProcData.asPlsMode[1]=78", ".sHmi2Com.sMacSetup.asDrillMode[2]=6");
            // The process data is read through the proc data connector. asPlsMode has two elements
            // and asDrillMode four, both counted from 1, so asPlsMode[1]=78 gives (78, 0) and
            // asDrillMode[2]=6 puts 6 in the second place of DrillType.
            var configuration = pair.Item1.ProcDataConnector.ReadProcDataAndTrimAfter();
            Assert.Equal(new[] { "ASOXYMODE", "ASPLSMODE", "ASPLMMODE" }, configuration.ProcessData.Select(x => x.Key.ToUpper()));
            Assert.Equal(new object[] { (short)78, (short)0 }, (object[])configuration.ProcessData[1].Value);
            Assert.Equal(new object[] { (short)0, (short)6, (short)0, (short)0 }, configuration.DrillType);
        }

        [Fact]
        public void PairOnProjectFileRunsOnGeneratedSamples()
        {
            // In debug mode the assertions below check only the shape of the samples, not their
            // values: nonempty strings, a change of op mode between steps, and four plasma
            // entries.
            var plc = new Plc(debug: true);
            var pair = plc.Pair();
            Assert.True(pair.Item1.IsDebug);
            // The reverse index has one entry per byte of the .PDC_READ block, so its length
            // equals the block's size.
            Assert.Equal(pair.Item1.PdcRead.ReverseIndex.Length, pair.Item1.PdcRead.Size);
            Assert.Equal(new short[] { 1, 4, 2 }, pair.Item2.Version);
            Assert.NotNull(pair.Item3());

            var collected = Plc.Step(pair, out var changed);
            // Generated strings end inside their own bytes and leave the next variable alone.
            Assert.All((List<object>)collected.Data["MetaHeaders"], x => Assert.NotEmpty((string)x));
            Assert.NotEmpty((string)collected.Data["PartName"]);
            // A second step is needed to see a change, because the op mode differs from one sample
            // to the next.
            Plc.Step(pair, out changed);
            Assert.Contains(".PDC_READ.NOPMODE", changed);
            // collected still holds the record of the first step.
            Assert.Equal(4, ((List<object>)collected.Data["PlasmaRemoteOn"]).Count);

            var configuration = pair.Item1.ProcDataConnector.ReadProcDataAndTrimAfter();
            Assert.Equal(new[] { "ASOXYMODE", "ASPLSMODE", "ASPLMMODE" }, configuration.ProcessData.Select(x => x.Key.ToUpper()));
            Assert.Equal(4, configuration.DrillType.Length);
        }

        [Fact]
        public void CachedDataHoldsTheLastSamplesOldestFirst()
        {
            var plc = new Plc();
            var pair = plc.Pair();
            // size is the byte length of one sample. cached() cuts GetCachedData into pieces of
            // that length and reads nPiercePoints from each one, oldest first.
            var size = pair.Item1.PdcRead.ReverseIndex.Length;
            var piercePoints = pair.Item1.PdcRead.ReverseIndex.First(x => x.Name?.ToUpper() == ".PDC_READ.NPIERCEPOINTS");
            Func<object[]> cached = () =>
            {
                var data = pair.Item1.GetCachedData();
                return Enumerable.Range(0, data.Length / size).Select(i => piercePoints.GetValue(data.Skip(i * size).Take(size).ToArray())).ToArray();
            };
            // Twelve steps set the pierce count to 1 through 12. A ring of ten keeps 3 through 12
            // once the first two samples are overwritten.
            for (int i = 1; i <= 12; i++)
            {
                plc.Set(".PDC_READ.nPiercePoints=" + i);
                Plc.Step(pair, out var changed);
                if (i == 4)
                {
                    // After four steps the cache holds only the four samples taken so far.
                    Assert.Equal(new object[] { 1, 2, 3, 4 }, cached());
                }
            }
            // The ring holds ten samples.
            Assert.Equal(Enumerable.Range(3, 10).Cast<object>(), cached());
        }

        [Fact]
        public void CounterFilesAreReadFromTheGivenFolder()
        {
            var plc = new Plc();
            // A fresh temporary folder keeps this test's Counters.xml apart from the counter files
            // of the build output.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lorrerix-" + Guid.NewGuid().ToString("N"))).FullName;
            // The counters are the HMI's own with PiercePointsDelta renamed, so a PierceDelta key
            // can only come from this folder.
            File.WriteAllText(Path.Combine(folder, "Counters.xml"),
                File.ReadAllText(Path.Combine(Plc.Output, "Config", "Counters", "HmiCounters.xml")).Replace("PiercePointsDelta", "PierceDelta"));
            var pair = FenvovanConnectorHelper.GetBestConnectorPair(plc.Settings, folder, Plc.Descriptor, new IAlarm[0], plc.Logger, Plc.ProcessNames);
            Assert.Contains("PierceDelta", Plc.Step(pair, out var changed).Data.Keys);
            var connector = FenvovanConnectorHelper.GetBestConnector(pair.Item1, folder, Plc.ProcessNames);
            // The single connector reads the same folder. A zero-filled sample of one sample's
            // length is enough for the key to appear.
            Assert.Contains("PierceDelta", connector.EvaluateStep(TimeSpan.Zero, new byte[pair.Item1.PdcRead.ReverseIndex.Length], null).Data.Keys);
        }

        [Fact]
        public void LoopRunsUntilAFatalAlarmAndReportsAnOnlineChange()
        {
            var plc = new Plc();
            var hmiAlarm = new HmiAlarm();
            var pair = plc.Pair(hmiAlarm);
            var samples = 0;
            var reloadNeeded = false;
            // EvaluateInLoop returns while the loop keeps running. The test therefore polls the
            // sample count, and each sample's ReloadNeeded flag, through the callback.
            pair.Item1.EvaluateInLoop(20, 100, x => { samples++; reloadNeeded = x.ReloadNeeded; });
            Assert.True(pair.Item1.Active);
            ServiceRun.WaitFor(() => samples > 2, 10);
            Assert.False(reloadNeeded);

            // An online change moves .PDC_READ behind the other symbols.
            File.WriteAllText(plc.Settings.Tpy, File.ReadAllText(plc.Settings.Tpy).Replace("<IOffset>0</IOffset>", "<IOffset>4096</IOffset>"));
            // The running loop picks up the rewritten project file on disk and flags that a reload
            // is needed.
            ServiceRun.WaitFor(() => reloadNeeded, 10);
            Assert.True(pair.Item1.ReloadNeeded);

            // Raising the HMI alarm ends the loop, and the log line shows that the alarm was the
            // cause.
            hmiAlarm.Set();
            ServiceRun.WaitFor(() => !pair.Item1.Active, 10);
            Assert.Contains(plc.Logger.Lines, x => x.Contains("Alarm was invoked"));
            ((IDisposable)pair.Item1).Dispose();
        }

        [Fact]
        public void DiskSpaceAlarmStopsTheLoop()
        {
            var plc = new Plc();
            Assert.IsType<DiskAlarm>(Assert.Single(plc.Settings.Alarms));
            // Demanding 101 percent free space can never be met, so this alarm fires on any disk.
            // Thresholds of zero never fire.
            var alarms = AlarmFactory.GetAlarms(plc.Logger, new List<XmlAbstractAlarm> { new DiskAlarm { PercentsOfFreeSpace = 101, MbsOfFreeSpace = 0 } });
            var alarm = Assert.IsType<DiskSpaceAlarm>(Assert.Single(alarms));
            Assert.True(alarm.IsFatal);
            Assert.True(alarm.IsAlarm());
            Assert.False(new DiskSpaceAlarm(0, 0, plc.Logger).IsAlarm());

            // Paired with this alarm, the loop stops on its own and logs the free space.
            var pair = plc.Pair(alarm);
            pair.Item1.EvaluateInLoop(20, 100, x => { });
            ServiceRun.WaitFor(() => !pair.Item1.Active, 10);
            Assert.Contains(plc.Logger.Lines, x => x.Contains("free space left"));
            // An alarm setting type the factory does not know makes GetAlarms throw. Assert.Throws
            // requires exactly Exception, not a subclass.
            Assert.Throws<Exception>(() => AlarmFactory.GetAlarms(plc.Logger, new List<XmlAbstractAlarm> { new OtherAlarm() }));
        }

        /// <summary>
        /// Has no members. It serves only as an alarm setting type that AlarmFactory refuses.
        /// </summary>
        private class OtherAlarm : XmlAbstractAlarm
        {
        }
    }
}
