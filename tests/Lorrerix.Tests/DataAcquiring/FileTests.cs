/*
 * Writes small XML and CSV samples to disk or memory and checks that the collector's readers turn
 * them into the expected values: shift tables, HMI version and user files, program settings,
 * tab-separated rows and the machine id. Each XML sample goes through Write, which gives it a
 * unique temp file and passes back the path the reader under test opens. The machine id test
 * instead writes into the relative Config folder beside the test binaries, so it depends on the
 * process working directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.DataAcquiring.Config;
using Fenvovan.LORRERIX.DataAcquiring.Config.Shifts;
using Fenvovan.LORRERIX.DataAcquiring.FileWatchers;
using Fenvovan.LORRERIX.DataAcquiring.Json;
using Fenvovan.LORRERIX.DataAcquiring.Xml;
using Xunit;

namespace Lorrerix.Tests.DataAcquiring
{
    /// <summary>The readers and writers of the files around the collector.</summary>
    public class FileTests
    {
        private static string Write(string xml)
        {
            // A new GUID per call keeps samples from different tests or runs from overwriting each
            // other.
            var file = Path.Combine(Path.GetTempPath(), "lorrerix-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, xml);
            return file;
        }

        [Fact]
        public void ShiftsAreFoundByWeekdayAndTime()
        {
            // Tuesday to Saturday take Monday's shifts; the night shift wraps midnight.
            var shifts = new ShiftManager(Write("<config><shifts><monday><shift id=\"1\" from=\"6:00\" to=\"14:00\"/>"
                + "<shift id=\"2\" from=\"14:00\" to=\"22:00\"/><shift id=\"3\" from=\"22:00\" to=\"6:00\"/></monday><sunday/></shifts></config>"));
            // A Monday at exactly 6:00 falls in shift 1, so a shift's start time counts as inside
            // it.
            Assert.Equal(1, shifts.FindShift(new DateTime(2026, 12, 14, 6, 0, 0)));
            // A Wednesday has no shifts of its own in the sample, so 21:59 resolves through
            // Monday's table to shift 2, one minute before its end.
            Assert.Equal(2, shifts.FindShift(new DateTime(2026, 12, 16, 21, 59, 0)));
            // A Saturday at 5:30 lies before the 6:00 end of the 22:00 to 6:00 shift, so the
            // wrapping night shift (3) matches.
            Assert.Equal(3, shifts.FindShift(new DateTime(2026, 12, 19, 5, 30, 0)));
            // Sunday is present but empty, and 0 is what FindShift returns when no shift matches.
            Assert.Equal(0, shifts.FindShift(new DateTime(2026, 12, 20, 10, 0, 0)));
            // Shift ids come back in the order they are declared.
            Assert.Equal(new List<int> { 1, 2, 3 }, shifts.GetShiftIDs());
            // A time without minutes ("6") must fail while the shift table is loaded, with the
            // plain Exception type, because Assert.Throws matches the exact type.
            Assert.Throws<Exception>(() => new ShiftManager(Write("<config><shifts><monday><shift id=\"1\" from=\"6\" to=\"14:00\"/></monday></shifts></config>")));
        }

        [Fact]
        public void HmiFilesAreRead()
        {
            var version = HmiVersion.Deserialize<HmiVersion>(Write("<version-information><hmi-interface>3</hmi-interface><hmi-major>2</hmi-major>"
                + "<hmi-minor>14</hmi-minor><hmi-patch>1</hmi-patch><hmi-special>rc</hmi-special><plc-version>5</plc-version></version-information>"));
            // Joining all six fields in one string checks each element name in the sample in a
            // single assertion.
            Assert.Equal("3 2.14.1 rc 5", $"{version.HmiInterface} {version.HmiMajor}.{version.HmiMinor}.{version.HmiPatch} {version.HmiSpecial} {version.PlcVersion}");

            var users = Deserializer.Deserialize<HmiUserManagement>(Write("<hmi-user-management><um-enabled>true</um-enabled><users>"
                + "<user name=\"op1\" realName=\"Anna Nowak\"><assigment-role>Operator</assigment-role></user><user name=\"svc\" realName=\"Service\"/></users></hmi-user-management>"));
            Assert.Equal(2, users.Users.Count);
            Assert.Equal("op1 Anna Nowak Operator", $"{users.Users[0].Name} {users.Users[0].RealName} {users.Users[0].AssigmentRole.Name}");
            // The second user has no role element, so its role stays null rather than becoming an
            // empty role.
            Assert.Null(users.Users[1].AssigmentRole);

            var settings = XmlDeserializer.Deserialize<ProgramSettings>(Write("<ProgramSettings><Port>851</Port></ProgramSettings>"));
            Assert.Equal(851, settings.Port);
            // Document type definitions are refused.
            Assert.ThrowsAny<InvalidOperationException>(() => XmlDeserializer.Deserialize<ProgramSettings>(
                Write("<!DOCTYPE ProgramSettings [<!ENTITY p \"851\">]><ProgramSettings><Port>&p;</Port></ProgramSettings>")));
        }

        [Fact]
        public void CsvRowsCarryHexAsText()
        {
            // Bytes 0x0A, 0xFF and 0x00 become two upper-case hex digits each, "0AFF00", which the
            // row then carries as an ordinary text column.
            var row = new Dictionary<string, object> { { "Id", 7 }, { "Raw", THex.ByteArrayToHexViaLookup32(new byte[] { 0x0A, 0xFF, 0x00 }) } };
            var text = new StringBuilder();
            TCsv.Write(true, text, row);
            using (var writer = new StreamWriter(new MemoryStream()))
            {
                TCsv.Write(true, writer, row);
                // The stream is rewound so the reader sees the output from its first byte.
                writer.BaseStream.Position = 0;
                // With the true flag a header line of column names comes first; columns are
                // separated by tabs and each line ends with Environment.NewLine.
                Assert.Equal("Id\tRaw" + Environment.NewLine + "7\t0AFF00" + Environment.NewLine, new StreamReader(writer.BaseStream).ReadToEnd());
            }
            Assert.Equal("Id\tRaw" + Environment.NewLine + "7\t0AFF00" + Environment.NewLine, text.ToString());
        }

        [Fact]
        public void MachineIdIsTheCommissionNumberOrTheComputerName()
        {
            // The service's folder: ./Config beside the programs, and the install folder PathUtilities names.
            var commission = Path.Combine("Config", "Commission.xml");
            // With a commission number present, that number is the machine id.
            File.WriteAllText(commission, "<commission><commission-number>C-4711</commission-number></commission>");
            Assert.Equal("C-4711", new MachineInfoMic().MachineId);
            // A commission file without the number falls back to the computer name.
            File.WriteAllText(commission, "<commission/>");
            Assert.Equal(Environment.MachineName, new MachineInfoMic().MachineId);
            // With the file gone the fallback is the same, and ComputerName is the computer name
            // as well.
            File.Delete(commission);
            var info = new MachineInfoMic();
            Assert.Equal(Environment.MachineName + " " + Environment.MachineName, info.MachineId + " " + info.ComputerName);

            Directory.CreateDirectory(PathUtilities.LORRERIXConfigFolder);
            // The sample settings are copied into the install folder, overwriting any earlier
            // copy, so reading from there must yield the sample's port 801.
            File.Copy(Path.Combine("Config", "ProgramSettings.xml"), PathUtilities.ProgramSettingsFile, true);
            Assert.Equal(801, ProgramSettings.Deserialize(PathUtilities.ProgramSettingsFile).Port);
        }
    }
}
