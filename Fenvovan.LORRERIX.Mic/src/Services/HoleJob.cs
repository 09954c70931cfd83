/*
 * Turns a stream of timestamped status messages into individual holes and averages their
 * durations. HoleJob.ProcessMessage opens a Hole on a DRILLING or TAPPING message and extends it
 * with each further one. GetAverageTime closes any open hole and averages every hole that has both
 * Start and End set.
 */
using Fenvovan.LORRERIX.Mic.Dto;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvovan.LORRERIX.Mic.Services
{
    public class Hole
    {
        public DateTime Start;
        public DateTime LastActive;
        public DateTime End;

        public Hole(DateTime start, TimeSpan duration)
        {
            Start = start;
            // A message covers its timestamp plus its duration, so the hole stays active until the
            // end of that span.
            LastActive = start + duration;
        }

        public void Update(DateTime timeStamp, TimeSpan duration)
        {
            LastActive = timeStamp + duration;
        }

        public void Stop()
        {
            // End is the end of the last active span, not the arrival time of the stopping
            // message. Example: start 10:00:00 and a last update at 10:00:02 with 2 s give End
            // 10:00:04 and a Time of 4.
            End = LastActive;
        }

        public double Time()
        {
            // An unstopped hole still has the default End and yields NaN, which GetAverageTime
            // filters out.
            if (Start == default(DateTime) || End == default(DateTime))
            {
                return double.NaN;
            }
            else
            {
                return (End - Start).TotalSeconds;
            }
        }
    }

    public class HoleJob
    {
        public List<Hole> Holes = new List<Hole>();
        public Hole ActiveHole;

        /// <summary>
        /// Consecutive drilling or tapping messages extend one hole; any other status stops it, and
        /// the next drilling starts a new hole.
        /// </summary>
        public void ProcessMessage(DateTime timeStamp, TimeSpan duration, MachineStatus? machineStatus)
        {
            if (machineStatus == MachineStatus.TAPPING || machineStatus == MachineStatus.DRILLING)
            {
                if (ActiveHole != null)
                {
                    ActiveHole.Update(timeStamp, duration);
                }
                else
                {
                    ActiveHole = new Hole(timeStamp, duration);
                    Holes.Add(ActiveHole);
                }
            }
            else
            {
                if (ActiveHole != null)
                {
                    ActiveHole.Stop();
                    ActiveHole = null;
                }
            }
        }

        public double GetAverageTime()
        {
            if (ActiveHole != null)
            {
                // The open hole is stopped so it counts, but it stays active. Later messages keep
                // extending it, and the next Stop moves End again.
                ActiveHole.Stop();
            }

            List<Hole> holes = Holes.Where(x => !double.IsNaN(x.Time())).ToList();
            if (holes.Count > 0)
            {
                // Example: holes of 4 s and 6 s average to 5. With no finished holes, the result
                // is 0.
                return holes.Select(x => x.Time()).Sum() / holes.Count();
            }
            else
            {
                return 0;
            }
        }
    }
}
