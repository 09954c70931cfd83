/*
 * Drives a Dispatcher through MicRun with scripted measurement and event messages and checks what
 * it publishes under the monitoring, job, utilization and error routing keys. Each test builds a
 * fresh MicRun and enqueues messages whose start and duration are seconds after T0. It then reads
 * the published JObjects back in publication order through Of. Some tests reach into processor
 * fields (the watchdogs, the monitoring state) to force a timed send or to inspect a value that is
 * never published.
 */
using System;
using System.Linq;
using System.Reflection;
using Fenvovan.LORRERIX.Mic.Dto;
using Fenvovan.LORRERIX.Mic.Processors;
using Fenvovan.LORRERIX.Mic.Services;
using Xunit;
using static Lorrerix.Tests.Mic.MicRun;

namespace Lorrerix.Tests.Mic
{
    public class MicRulesTests
    {
        /// <summary>
        /// Drilling data without its ProcessStatus, which each use appends; its InchActive true is
        /// what sets the job's InchActive flag.
        /// </summary>
        private const string Drill = "'Process':9,'OpMode':2,'OpModeState':2,'CycleStart':true,'ProgramInProgress':true,'InchActive':true";
        /// <summary>
        /// Goes in through Measure's more argument, which puts it before 'Data' as it stands, hence
        /// the trailing comma; message 6 of the drilling test leaves it out.
        /// </summary>
        private const string UsDrill = "'MachineConfiguration':{'DrillType':[1]},";

        [Fact]
        public void MonitoringIntervalSumsCountersSendsActiveAndEndsAtGapOrChange()
        {
            using (var mic = new MicRun())
            {
                // Messages 1 to 3 run back to back from 0 to 30 s with cutting length deltas 2, 3
                // and 4, which the ACTIVE message sums to 9.
                mic.Measure(1, 0, 10, Cut + ",'CuttingLengthDelta':2.0");
                mic.Measure(2, 10, 10, Cut + ",'CuttingLengthDelta':3.0");
                ((MonitoringProcessor)mic.Dispatcher._monitoringProcessor).WatchDog.StartWatchTimestamp = DateTime.Now.AddMinutes(-2);
                // With the watch start moved two minutes back just above, this message brings out
                // the ACTIVE message covering 0 to 30 s.
                mic.Measure(3, 20, 10, Cut + ",'CuttingLengthDelta':4.0");
                // Message 4 is missing: a gap. The next interval starts with its own first message.
                mic.Measure(5, 40, 10, Cut);
                // A change 2 s after the last message: the next interval starts where the last one ended.
                mic.Measure(6, 52, 10, Idle);

                var monitoring = mic.Of("monitoring");
                // Each entry is its State plus EventTimestampStart and TimestampCurrent as seconds
                // after T0; three intervals follow: 0-30 (START, ACTIVE, END), 40-50 and the open
                // one from 50.
                Assert.Equal("START 0-10,ACTIVE 0-30,END 0-30,START 40-50,END 40-50,START 50-62", string.Join(",", monitoring.Select(x =>
                    x["State"] + " " + ((DateTime)x["EventTimestampStart"] - T0).TotalSeconds + "-" + ((DateTime)x["TimestampCurrent"] - T0).TotalSeconds)));
                // Index 1 is the ACTIVE message: 2 + 3 + 4 = 9.
                Assert.Equal(9.0, (double)monitoring[1]["Counters"]["CuttingLength"]);
                // Index 2 is the END of the first interval, 0 to 30 s.
                Assert.Equal(30.0, (double)monitoring[2]["Counters"]["Duration"]);
                // Three distinct ids over six messages, matching the three intervals.
                Assert.Equal(3, monitoring.Select(x => (string)x["EventId"]).Distinct().Count());
            }
        }

        [Fact]
        public void MonitoringMessagesPreparedForSendingKeepTheirOwnDuration()
        {
            using (var mic = new MicRun())
            {
                mic.Measure(1, 0, 10, Cut);
                // Public of the parsed state is the open interval after one 10 s cut message
                // starting at T0.
                var open = ((MonitoringProcessor)mic.Dispatcher._monitoringProcessor).State.MonitoringParsed.Public;

                // Both messages are built from the same open interval before either is checked, so
                // the assert also catches the END call changing the Duration already put into the
                // ACTIVE message.
                var active = open.ForSending(T0.AddSeconds(10), MessageState.ACTIVE, "e");
                var end = open.ForSending(T0.AddSeconds(30), MessageState.END, "e");
                Assert.Equal(new[] { 10.0, 30.0 }, new[] { active.Counters["Duration"], end.Counters["Duration"] });
            }
        }

        [Fact]
        public void JobKeepsItsNumberWhileInProgressFailsWithoutProgramEndAndDropsHomingOnlyJobs()
        {
            using (var mic = new MicRun())
            {
                // Kept to read its ActiveJob at the end.
                var jobs = (JobProcessor)mic.Dispatcher._jobProcessor;
                mic.Measure(1, 0, 10, Cut + ",'Filename':'a.cnc'");
                // The job processor's watchdog is private, so reflection reads it; moving its
                // start two minutes back makes the processor publish the IN_PROGRESS message that
                // comes first in the expected list.
                var watchDog = (WatchDog)typeof(JobProcessor).GetField("_watchDog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(jobs);
                watchDog.StartWatchTimestamp = DateTime.Now.AddMinutes(-2);
                mic.Measure(2, 10, 10, Cut + ",'Filename':'a.cnc'");
                // The file name changes to b.cnc here, yet the job keeps a.cnc as its
                // PartProgramName.
                mic.Measure(3, 20, 10, Cut + ",'Filename':'b.cnc'");
                // Idle without ProgramEnd ends the job begun at 0 s as FAILED, after 30 s of work.
                mic.Measure(4, 30, 10, Idle);
                const string homing = "'Process':2,'ProcessStatus':0,'OpMode':3,'OpModeState':2,'CycleStart':true,'ProgramInProgress':true";
                // Homing from 40 to 50 s followed by idle publishes no job: a job of homing only
                // is dropped.
                mic.Measure(5, 40, 10, homing);
                mic.Measure(6, 50, 10, Idle);
                // The second homing at 60 s starts the job that the cut and the ProgramEnd at 80 s
                // complete, so its start is 60 s.
                mic.Measure(7, 60, 10, homing);
                mic.Measure(8, 70, 10, Cut);
                mic.Measure(9, 80, 10, Idle + ",'ProgramEnd':true");

                var job = mic.Of("job");
                Assert.Equal("IN_PROGRESS,FAILED,COMPLETED", string.Join(",", job.Select(x => x["Status"])));
                // IN_PROGRESS and FAILED belong to one job and share its number.
                Assert.Equal((string)job[0]["JobNumber"], (string)job[1]["JobNumber"]);
                Assert.Equal("a.cnc", (string)job[1]["PartProgramName"]);
                Assert.Equal(30.0, (double)job[1]["ActualTime"]);
                Assert.Equal(T0.AddSeconds(60), (DateTime)job[2]["JobTimestampStart"]);
                // After COMPLETED no job stays active.
                Assert.Null(jobs.ActiveJob);
            }
        }

        [Fact]
        public void JobCountsHolesAndInchModeAndDrillingNeedsNoMachineConfiguration()
        {
            using (var mic = new MicRun())
            {
                // Message 1 (0-4 s, status 32) and message 2 (4-10 s, status 66) add up to
                // DRILLING 10 s; message 3 gives 100 s of POSITIONING and message 4 6 s of
                // TAPPING.
                mic.Measure(1, 0, 4, Drill + ",'ProcessStatus':32", more: UsDrill);
                mic.Measure(2, 4, 6, Drill + ",'ProcessStatus':66", more: UsDrill);
                mic.Measure(3, 10, 100, Drill + ",'ProcessStatus':1", more: UsDrill);
                mic.Measure(4, 110, 6, Drill + ",'ProcessStatus':67", more: UsDrill);
                mic.Measure(5, 116, 5, Idle + ",'ProgramEnd':true");
                // Without a machine configuration an enabled drill counts as drilling.
                mic.Measure(6, 121, 5, Drill + ",'ProcessStatus':1");

                // ProgramEnd in message 5 completes this job; message 6 opens another that stays
                // active and unpublished, hence Single.
                var job = mic.Of("job").Single();
                // Holes of 4 + 6 s and 6 s.
                Assert.Equal(8.0, (double)job["AvgTimePerHole"]);
                // InchActive in the drilling data carries through to the job.
                Assert.True((bool)job["InchActive"]);
                Assert.Equal("DRILLING:10,POSITIONING:100,TAPPING:6",
                    string.Join(",", job["States"].Select(x => x["Status"]["StatusType"] + ":" + x["Duration"])));
                // The monitoring message for message 6, which has no MachineConfiguration, reports
                // WORKING.
                Assert.Equal("WORKING", (string)mic.Of("monitoring").Last()["MachineStatus"]);
                // The job opened by message 6 is still active.
                Assert.NotNull(((JobProcessor)mic.Dispatcher._jobProcessor).ActiveJob);
            }
        }

        [Fact]
        public void PointMarkingCountsAsMarkingLikeTheOtherMarkingStates()
        {
            using (var mic = new MicRun())
            {
                const string marker = "'Process':6,'OpMode':2,'OpModeState':2,'CycleStart':true,'ProgramInProgress':true";
                // Two marking statuses, 10 s and 5 s, merge into one MARKING entry of 10 + 5 = 15
                // s.
                mic.Measure(1, 0, 10, marker + ",'ProcessStatus':4");
                mic.Measure(2, 10, 5, marker + ",'ProcessStatus':52");
                mic.Measure(3, 15, 5, Idle + ",'ProgramEnd':true");

                Assert.Equal("MARKING:15", string.Join(",", mic.Of("job").Single()["States"].Select(x => x["Status"]["StatusType"] + ":" + x["Duration"])));
            }
        }

        [Fact]
        public void UtilizationSplitsMeasurementsAtSlotEndsAndSkipsEmptySlots()
        {
            using (var mic = new MicRun())
            {
                // Operator log-ins are events with their own CreationDate; the first comes before
                // any measurement.
                mic.Event("OperatorLoggedIn", "'Operator':'carl'", created: T(-100));
                // Idle from 40 to 80 s crosses the slot boundary at 60 s and is split 20 + 20; its
                // 40 s of elapsed time lands in the slot where it ends.
                mic.Measure(1, 40, 40, Idle + ",'ElapsedTimeDelta':40.0");
                mic.Event("OperatorLoggedIn", "'Operator':'dora'", created: T(130));
                // This log-in falls in slots that get no measurement, and no slot is published for
                // them.
                mic.Measure(2, 300, 10, Cut);
                mic.Event("OperatorLoggedIn", "'Operator':'erik'", created: T(320));
                // Cut from 300 to 310 s and from 310 to 370 s: the slot from 300 s gets 10 + 50 =
                // 60 s of CUTTING and the operator who logged in at 320 s.
                mic.Measure(3, 310, 60, Cut + ",'ElapsedTimeDelta':60.0");

                var slots = mic.Of("utilization");
                // Per slot: its start in seconds after T0, its states, the ElapsedTime counter
                // (blank in the first slot) and the operator's name.
                Assert.Equal("0:IDLE 20::carl,60:IDLE 20:40:carl,300:CUTTING 60:0:erik", string.Join(",", slots.Select(x =>
                    ((DateTime)x["TimestampStart"] - T0).TotalSeconds + ":" + string.Join(" ", x["States"].Select(s => s["Status"]["StatusType"] + " " + s["Duration"])) +
                    ":" + x["Counters"]["ElapsedTime"] + ":" + x["Operator"]["Name"])));
                // Slots are 60 s long: the one starting at 300 s ends at 360 s.
                Assert.Equal(T0.AddSeconds(360), (DateTime)slots[2]["TimestampEnd"]);
            }
        }

        [Fact]
        public void ErrorsStartAndEndOnceAndOnlyClassFourOrMoreIsTheErrorState()
        {
            using (var mic = new MicRun())
            {
                // Code 7 appears twice in this message but starts only once; class 3 leaves the
                // machine WORKING.
                mic.Measure(1, 0, 10, Cut, "[{'Code':7,'Class':3},{'Code':7,'Class':3}]");
                // Code 9 with class 4 switches the monitoring interval to ERROR.
                mic.Measure(2, 10, 10, Cut, "[{'Code':7,'Class':3},{'Code':9,'Class':4}]");
                // No errors: both codes end and monitoring goes back to WORKING.
                mic.Measure(3, 20, 10, Cut);

                Assert.Equal("7 START,9 START,7 END,9 END", string.Join(",", mic.Of("error").Select(x => x["Error"]["Code"] + " " + x["State"])));
                Assert.Equal("WORKING START,WORKING END,ERROR START,ERROR END,WORKING START",
                    string.Join(",", mic.Of("monitoring").Select(x => x["MachineStatus"] + " " + x["State"])));
            }
        }
    }
}
