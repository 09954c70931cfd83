using System;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using System.Diagnostics;
using System.Management;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
    public class CustomCountersDeprecated
    {
        /// <summary>
        /// Returns local time, not UTC; both arguments are ignored.
        /// </summary>
        public static Object TimestampFunction(BaseCounter c, BdeCollectorStep step)
        {
            return DateTime.Now;
        }

        public static Func<BaseCounter, BdeCollectorStep, Object> CpuUsageCycleCpp()
        {
            // One instance is created per factory call and captured by the delegate, so its state
            // carries over between calls; calling the factory again starts a separate measurement.
            var diff = new ProcessCycleTimeDiff();
            return (x, y) => diff.NextValue();
        }

        public static Func<BaseCounter, BdeCollectorStep, Object> CpuUsageCppProcess()
        {
            var diff = new SystemUserTimeDiff();
            return (x, y) => diff.NextValue();
        }

        public static Func<BaseCounter, BdeCollectorStep, Object> CpuUsageCpp()
        {
            var diff = new ProcessUserTimeDiff();
            return (x, y) =>
                {
                    return diff.NextValue();
                };
        }
        /// <summary>
        /// Zwraca sprytnym algorytmem wyliczoną wartość procentową użycia CPU w postaci tablicy bitów, która zostanie wysłana do PLC
        /// Implementacja OBLICZA PROCENTUĘ WARTOSĆ UZYCIA CPU DLA CALEGO KOMPUTERA
        /// uzywa klasy ProcessorTimeDiff do obliczenia roznicy czasu
        /// </summary>
        public static Func<BaseCounter, BdeCollectorStep, Object> CpuUsage()
        {
            // Captured once per factory call, so each returned delegate keeps its own reading
            // between calls.
            var diff = new ProcessorTimeDiff();

            return (x,y) =>
            {
                return diff.NextValue();
            };
        }

        /// <summary>
        /// Zwraca procentowe użycie CPU (całego komputera lub tylko bieżącego procesu).
        /// Używa PerformanceCounter
        /// </summary>
        private static Func<BaseCounter, BdeCollectorStep, Object> PerformanceCounter(bool onlyThisProcess = false)
        {
            if (onlyThisProcess)
            {
                // Created once and captured, so each call reports usage over the interval since
                // the previous call; the first NextValue of this rate counter returns 0.
                var counter = new PerformanceCounter("Process", "% Processor Time", Process.GetCurrentProcess().ProcessName);

                return (x, y) =>
                {
                    return counter.NextValue();
                };
            }
            else
            {
                var counter = new PerformanceCounter("Processor", "% Processor Time", "_Total");

                return (x, y) =>
                {
                    return counter.NextValue();
                };
            }
        }
    }
}
