using System;
using System.IO;
using System.Linq;
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector.AdsInterface;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector.GlobalControl;
using Fenvovan.LORRERIX.DataAcquiring.Config;
using Fenvovan.LORRERIX.DataAcquiring.Monitoring;
using Xunit;

namespace Lorrerix.Tests.DataAcquiring
{
    [Collection("PLC")]
    public class CounterRuleTests
    {
        [Fact]
        public void ErrorsAreGradedByLevelFlagsAndStopClass()
        {
            var plc = new Plc();
            var pair = plc.Pair();
            // A first step before the slots are filled gives a baseline, so the filled slots show
            // up as a change in the next step.
            Plc.Step(pair, out var changed);
            // Slot: id, level, flags; slot 9 is not valid.
            var slots = new[] { "5,0,0", "7,1,0", "9,0,3", "11,0,2", "16,2,0", "1,2,0", "2,2,0", "3,2,0", "3000,2,0" };
            for (int i = 0; i < slots.Length; i++)
            {
                var values = slots[i].Split(',');
                var slot = ".PDC_READ.aMessages[" + (i + 1) + "].";
                // Slots are numbered from 1 and only the first eight get bValid TRUE. Each message
                // text is M plus the zero-based position, so slot 5 reads M4.
                plc.Set(slot + "bValid=" + (i < 8 ? "TRUE" : "FALSE"), slot + "nId=" + values[0], slot + "nLevel=" + values[1], slot + "nFlags=" + values[2], slot + "sMsg=M" + i);
            }

            var collected = Plc.Step(pair, out changed);
            // Filled slots make ERROR the splitter. The next assertion lists one id:class entry
            // per slot, ten in all. Traced: 5,0,0 is dropped to 0:0 and 7,1,0 gives class 2. The
            // keyed 9,0,3 and 11,0,2 stay despite level 0, taking 4 with the stop flag and 2
            // without it. Level 2 takes its class by id: 16 to 4, 1 to 6, 2 to 3, 3 to 5. The
            // invalid slot 9 and the unset slot 10 give 0:0.
            Assert.Equal("ERROR", collected.Splitter);
            // Level 0 grades below Warning and is dropped; keyed messages (flag 2) are the CNC's, flag 1 makes them stop.
            Assert.Equal(new[] { "0:0", "7:2", "9:4", "11:2", "16:4", "1:6", "2:3", "3:5", "0:0", "0:0" }, collected.Errors.Select(x => x.Id + ":" + x.Class));
            // Flags 3 and 2 both hold the keyed bit, so only slots 3 and 4 count as the CNC's.
            Assert.Equal(new[] { false, false, true, true, false }, collected.Errors.Take(5).Select(x => x.IsCnc));
            Assert.Equal("M4", collected.Errors[4].MsgString);
            // Slots left unchanged on the next step leave the record without a splitter.
            Assert.Null(Plc.Step(pair, out changed).Splitter);

            // A code the stop-class table does not hold stops the step with the slot's variables.
            plc.Set(".PDC_READ.aMessages[10].bValid=TRUE", ".PDC_READ.aMessages[10].nId=2500", ".PDC_READ.aMessages[10].nLevel=2");
            // Id 2500 at level 2 is not in the table. The step throws a plain Exception whose
            // message names the property and its value.
            var error = Assert.Throws<Exception>(() => Plc.Step(pair, out changed));
            Assert.Contains("Property: id", error.Message);
            Assert.Contains("Value: 2500", error.Message);
        }

        [Fact]
        public void MachineAndWorkingStatusFollowModeProcessStatusAndCycleStart()
        {
            var plc = new Plc();
            var pair = plc.Pair();
            // OpMode, process status, cycle start -> MachineStatus, WorkingStatus.
            var cases = new[]
            {
                "0,0,FALSE -> 1,0", "2,7,TRUE -> 1,0", "0,9,TRUE -> 4,0", "0,3,TRUE -> 3,0", "2,0,TRUE -> 1,0", "2,18,FALSE -> 2,2",
                "2,3,TRUE -> 2,3", "4,28,TRUE -> 2,4", "2,32,TRUE -> 2,5", "2,44,TRUE -> 2,1", "5,40,FALSE -> 4,0", "5,3,TRUE -> 4,0"
            };
            // Rows are stepped in order on one pair, each Set overwriting all three inputs.
            // Traced: 0,0,FALSE gives 1,0; op mode 0 gives machine status 4 with process status 9
            // and 3 with status 3. 2,18,FALSE gives 2,2 even without cycle start, and op mode 5
            // gives 4,0 in both of its rows.
            foreach (var item in cases)
            {
                var input = item.Split(new[] { " -> " }, StringSplitOptions.None)[0].Split(',');
                plc.Set(".PDC_READ.nOpMode=" + input[0], ".PDC_READ.nProcessStatus=" + input[1], ".PDC_READ.bCycleStart=" + input[2]);
                var collected = Plc.Step(pair, out var changed);
                // Rebuilding the whole row string from the results makes a failure show which
                // input row went wrong.
                Assert.Equal(item, string.Join(",", input) + " -> " + collected.Data["MachineStatus"] + "," + collected.Data["WorkingStatus"]);
            }
        }

        [Fact]
        public void ProjectFileSymbolsExpandSparseArraysAndKeepIndexes()
        {
            var info = PlcProjectInfo.Deserialize(Path.Combine(Plc.Output, "Config", "Plc.tpy"));
            // With true, [@] expands to every index of the array, here the four power supplies 1
            // to 4. With false, the given path comes back as one symbol.
            var sparse = AdsConnectorDebug.TraverseType(info, ".sCom2Hmi.sCmd.sPlasma.asPowerSupply[@].bPlasmaRemoteOn", true);
            Assert.Equal(Enumerable.Range(1, 4).Select(i => ".sCom2Hmi.sCmd.sPlasma.asPowerSupply[" + i + "].bPlasmaRemoteOn"), sparse.Select(x => x.Name));
            Assert.Equal(".PDC_READ.aMessages[10].nId", AdsConnectorDebug.TraverseType(info, ".PDC_READ.aMessages[10].nId", false).Single().Name);
            // Every member after the walked array stays in the path; an element is one element long.
            Assert.Equal(new[] { 1, 2 }.Select(i => ".sAdr2Com.asLifterAssembly[" + i + "].asProcOnLifter[1].e_Process"),
                AdsConnectorDebug.TraverseType(info, ".sAdr2Com.asLifterAssembly[@].asProcOnLifter[1].e_Process", true).Select(x => x.Name));
            // One aMessages element is 114 bytes, given in bits as 114 * 8.
            Assert.Equal(114 * 8, AdsConnectorDebug.TraverseType(info, ".PDC_READ.aMessages[10]", false).Single().BitSize);

            // The layout of a symbol has no gaps: one property per byte, named as the PLC reports it.
            var message = info.GetTypes(AdsConnectorDebug.TraverseType(info, ".PDC_READ.aMessages[10]", false).Single());
            // The 114-byte element is laid out as 114 reverse-index entries, one per byte.
            Assert.Equal(114, message.ReverseIndex().Length);
            Assert.Equal(".PDC_READ.AMESSAGES[10].NID", message.Single(x => x.Type == typeof(int) && x.Offset == 90).Name);

            // An enumeration over UINT reads as its basic type.
            info.DataTypes.Single(x => x.Name.Name == "E_Process").Type.Type = "UINT";
            // Only the deserialized info is changed, so the project file on disk stays as it is.
            var process = info.GetTypes(AdsConnectorDebug.TraverseType(info, ".sAdr2Com.asLifterAssembly[1].asProcOnLifter[0].e_Process", false).Single());
            Assert.Equal(typeof(ushort), process.Single().Type);
        }

        [Fact]
        public void ErrorSlotsMayBeLeftOut()
        {
            var plc = new Plc();
            var counters = Settings.FromResources();
            // With the first counter entry's error settings blank, the record has no errors, while
            // the status counters are still computed.
            counters[0].ErrorSettings = new XmlError();
            // This pair is built from counter settings in memory instead of from a folder.
            var pair = FenvovanConnectorHelper.GetBestConnectorPair(plc.Settings, counters, Plc.Descriptor, new IAlarm[0], plc.Logger, Plc.ProcessNames);
            plc.Set(".PDC_READ.nOpMode=2", ".PDC_READ.nProcessStatus=3", ".PDC_READ.bCycleStart=TRUE");
            var collected = Plc.Step(pair, out var changed);
            Assert.Empty(collected.Errors);
            Assert.Equal(2, collected.Data["MachineStatus"]);
        }

        [Fact]
        public void VersionsCompareByTheirParts()
        {
            var comparer = new VersionComparer();
            // Parts missing from the shorter version count as zero: 1.4.2 is above 1.4, and 1.4.0
            // equals it.
            Assert.True(comparer.Compare(new Parts(1, 4, 2), new Parts(1, 4)) > 0);
            Assert.True(comparer.Compare(new Parts(1, 4), new Parts(1, 4, 2)) < 0);
            Assert.Equal(0, comparer.Compare(new Parts(1, 4, 0), new Parts(1, 4)));
        }

        /// <summary>
        /// A bare IVersion that holds the parts it is given, used to feed VersionComparer.
        /// </summary>
        private class Parts : IVersion
        {
            public Parts(params short[] version)
            {
                Version = version;
            }

            public short[] Version { get; }
        }
    }
}
