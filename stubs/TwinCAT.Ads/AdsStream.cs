// Stands in for TwinCAT.Ads.AdsStream of Beckhoff's TwinCAT.Ads.dll: the memory stream that ADS requests are read
// from and replies written into.
using System.IO;

namespace TwinCAT.Ads
{
    public class AdsStream : MemoryStream
    {
        /// <summary>
        /// Index in the backing array where the stream's data starts; a reply written at offset n lands at origin + n.
        /// </summary>
        protected internal int origin;

        public AdsStream()
        {
        }

        /// <summary>A stream of the given length, zero-filled: a read fills all of it.</summary>
        public AdsStream(int length) : this(new byte[length])
        {
        }

        public AdsStream(byte[] buffer) : this(buffer, 0, buffer.Length)
        {
        }

        /// <summary>The backing array stays visible through GetBuffer().</summary>
        public AdsStream(byte[] buffer, int index, int count) : base(buffer, index, count, true, true)
        {
            origin = index;
        }
    }
}
