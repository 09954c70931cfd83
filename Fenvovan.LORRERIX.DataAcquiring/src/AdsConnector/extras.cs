using System;
using System.IO;
using System.Linq;
using TwinCAT.Ads;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public static class StringTimeSpan
    {
        /// <summary>
        /// The constants are compile-time values, so this array is filled even though they are
        /// declared below.
        /// </summary>
        public static readonly int[] multipliers = new int[] { week, day, hour, minute, 1 };
        public const int minute = 60;
        public const int hour = 60 * 60;
        public const int day = hour * 24;
        public const int week = day * 7;
        /// <summary>
        /// Reads leading decimal digits and stops at the first other character: "12k" gives 12, and
        /// "" or "k" give 0. No sign is accepted.
        /// </summary>
        public static int ParseNumber(string input)
        {
            var result = 0;
            foreach (var c in input)
            {
                if (c < '0' || c > '9')
                    return result;
                result *= 10;
                result += c - '0';
            }
            return result;
        }
        /// <summary>
        /// Expects six dash-separated fields: weeks, days, hours, minutes, seconds and
        /// milliseconds. The result is in seconds. Any other shape yields 0, the same as a zero
        /// span. Example: "002k-1-2-3-4-500" gives 2*604800 + 86400 + 7200 + 180 + 4 + 0.5 =
        /// 1303384.5.
        /// </summary>
        public static double ParseValue(this string input)
        {
            if (string.IsNullOrWhiteSpace(input)) return 0;
            var parts = input.Split('-');
            if (parts.Length != 6) return 0;
            var k = parts[0];
            // Only the first field is checked. Each field is read up to its first non-digit.
            if (k.Length < 4 || k[k.Length - 1] != 'k') return 0;
            return ParseNumber(parts[0]) * week + ParseNumber(parts[1])
                * day + ParseNumber(parts[2]) * hour
                + ParseNumber(parts[3]) * minute
                + ParseNumber(parts[4]) + ParseNumber(parts[5]) / 1000.0;
        }
    }
    /// <summary>
    /// Ring of buffersCount samples, each one byte per property.
    /// </summary>
    public class BufferedAdsStream : AdsStream
    {
        public byte[] Buffer;
        private int currentIndex = 0;
        public readonly int SampleSize;
        /// <summary>
        /// Wraps to the last slot: with SampleSize 8 and 4 samples, current 0 gives 24.
        /// </summary>
        public int PreviousIndex { get { return currentIndex != 0 ? currentIndex - SampleSize : Buffer.Length - SampleSize; } }
        public int CurrentIndex { get { return currentIndex; } }
        private readonly byte[] _copy;
        int index = -1;
        public BufferedAdsStream(PlcProperty[] properties, int buffersCount) : base(new byte[properties.Length * buffersCount], 0, properties.Length * buffersCount)
        {
            SampleSize = properties.Length;
            // This is the stream's backing array, so bytes written through the stream appear here
            // without copying.
            Buffer = GetBuffer();
            _copy = new byte[SampleSize];
            // Starts on the last slot, so the first rotation writes slot 0.
            currentIndex = Buffer.Length - SampleSize;
        }
        /// <summary>
        /// index counts rotations from -1. currentIndex steps one sample and wraps: 0, 8, 16, 24, 0
        /// for 8-byte samples in 32 bytes, so rotation index writes slot index % size.
        /// </summary>
        public void RotateIndex()
        {
            ++index;
            origin = 0;
            currentIndex = (currentIndex + SampleSize) % Buffer.Length;
        }
        /// <summary>
        /// Returns the same array every call, and the next call overwrites it, so copy it to keep
        /// it.
        /// </summary>
        public byte[] GetArraySegment()
        {
            Array.Copy(Buffer, CurrentIndex, _copy, 0, SampleSize);
            return _copy;
        }

        /// <summary>
        /// Before the first rotation this returns an empty array. Until the ring fills, it returns
        /// the first index + 1 slots in order. After that it returns every slot, oldest first,
        /// starting at (index + 1) % size and wrapping: size 4 and index 5 give slots 2, 3, 0, 1.
        /// </summary>
        public byte[] GetTotalData()
        {
            var size = Buffer.Length / SampleSize;
            if (index == -1)
                return new byte[0];
            if (index < size)
            {
                var result = new byte[(index + 1) * SampleSize];
                Array.Copy(Buffer, result, (index + 1) * SampleSize);
                return result;
            }
            if (index >= size)
            {
                var offset = (index + 1) % size;
                var result = new byte[size * SampleSize];
                Array.Copy(Buffer, offset * SampleSize, result, 0, Buffer.Length - offset * SampleSize);
                Array.Copy(Buffer, 0, result, Buffer.Length - offset * SampleSize, offset * SampleSize);
                return result;
            }
            throw new NotImplementedException("Unsupported index in buffer.");
        }
    }
    public class AdsSumSymbol : IAdsSymbol
    {
        public readonly AdsStream WriterStream;
        public PlcProperty[] ReverseIndex { get; }
        public int Size { get; }
        public string SymbolFullName => null;
        public int SymbolsCount { get; }

        public AdsSumSymbol(TcAdsClient client, AdsSymbol[] symbols)
        {
            var handles = symbols.Select(x => new AdsHandle(x, client.CreateVariableHandle(x.SymbolFullName))).ToArray();
            WriterStream = CreateAdsStreamForVariableDefinition(handles);
            ReverseIndex = PlcProperty.ConcatenatePlcProperies(symbols.Select(x => x.ReverseIndex).ToList());
            Size = ReverseIndex.Length;
            SymbolsCount = symbols.Length;
        }

        public AdsStream CreateAdsStreamForVariableDefinition(AdsHandle[] handles)
        {
            // One entry per handle in symbol order, matching the order ReverseIndex concatenates
            // properties. Capacity assumes 12 bytes per entry.
            var stream = new MemoryStream(12 * handles.Length);
            using (var binWriter = new BinaryWriter(stream))
            {
                foreach(var handle in handles)
                {
                    binWriter.Write(61445);
                    binWriter.Write(handle.Handle);
                    binWriter.Write(handle.AdsSymbol.Size);
                }
                stream.Seek(0, SeekOrigin.Begin);
                return new AdsStream(stream.ToArray());
            }
        }

        /// <summary>
        /// These are never assigned, so both read 0.
        /// </summary>
        public long IndexGroup { get; }
        public long IndexOffset { get; }
    }

    public class ProcDataDescriptor
    {
        public readonly string ProcDataSymbol;
        public readonly string DrillTypeSymbol;
        public ProcDataDescriptor(string procDataSymbol, string drillTypeSymbol)
        {
            ProcDataSymbol = procDataSymbol;
            DrillTypeSymbol = drillTypeSymbol;
        }
    }
}
