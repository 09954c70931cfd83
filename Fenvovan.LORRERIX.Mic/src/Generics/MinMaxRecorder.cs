/*
 * Records the minimum, maximum and time-weighted average of samples, each weighted by how long it
 * lasted. Every sample, even one skipped for SkipZero, is added to the average, while SkipZero
 * keeps values at or below default(T) out of Min and Max.
 */
using System;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Mic.Generics
{
    public class MinMaxRecorder<T> where T : struct, IComparable<T>
    {
        public T Min { get; private set; }
        public T Max { get; private set; }

        public bool SkipZero;

        private bool _isSet;

        public TimeSpan TotalDuration = TimeSpan.Zero;

        public double WeightedSum;

        public void Update(T value, TimeSpan duration)
        {
            // A zero duration is counted as one second, so such a sample still weighs in the
            // average.
            if (duration == default(TimeSpan))
            {
                duration = TimeSpan.FromSeconds(1);
            }

            TotalDuration += duration;
            WeightedSum += (Convert.ToDouble(value) * duration.TotalSeconds);

            if ((value.CompareTo(default(T)) <= 0) && (SkipZero)) { return; }

            // Initialize min max with the first recorded sample
            if (!_isSet)
            {
                Min = value;
                Max = value;
                _isSet = true;
            }

            if (value.CompareTo(Min) < 0)
            {
                Min = value;
            }

            if (value.CompareTo(Max) > 0)
            {
                Max = value;
            }
        }

        /// <summary>
        /// Example with SkipZero: 10 for 2 s then 0 for 2 s gives Min 10, Max 10 and Avg 20/4 = 5;
        /// with no updates Avg is 0/0, which is NaN for double.
        /// </summary>
        public Dictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
            {
                {"Min", Min },
                {"Max", Max},
                {"Avg", WeightedSum/TotalDuration.TotalSeconds}
            };
        }
    }
}
