using System;
using TwinCAT.Ads;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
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
}
