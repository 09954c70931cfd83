// Stands in for TwinCAT.Ads.TcAdsClient of Beckhoff's TwinCAT.Ads.dll: an ADS client of one PLC, here the PLC
// stand-in (StandIn/StandInPlc.cs) that the TWINCAT_ADS_STANDIN setting names for the AMS NetId and port.
using System;
using System.Collections.Generic;
using System.IO;
using TwinCAT.Ads.StandIn;

namespace TwinCAT.Ads
{
    public class TcAdsClient : IDisposable
    {
        private StandInPlc plc;
        private readonly Dictionary<int, TcAdsSymbolInfo> handles = new Dictionary<int, TcAdsSymbolInfo>();
        private int lastHandle;

        public bool IsConnected => plc != null;

        private StandInPlc Plc
        {
            get
            {
                if (plc == null)
                {
                    throw new InvalidOperationException("The ADS client is not connected");
                }
                return plc;
            }
        }

        /// <summary>Connects to the PLC at the AMS NetId and ADS port; a target without a PLC is refused.</summary>
        public void Connect(string netId, int srvPort)
        {
            plc = StandInPlc.Find(netId, srvPort);
            handles.Clear();
        }

        /// <summary>The symbol upload of the PLC as it is now.</summary>
        public TcAdsSymbolInfoLoader CreateSymbolInfoLoader()
        {
            return new TcAdsSymbolInfoLoader(Plc.Project);
        }

        public ITcAdsSymbol ReadSymbolInfo(string name)
        {
            return Plc.FindSymbol(name);
        }

        /// <summary>A handle that reads the symbol's value through index group 0xF005 (SymbolValueByHandle).</summary>
        public int CreateVariableHandle(string variableName)
        {
            handles[++lastHandle] = Plc.FindSymbol(variableName);
            return lastHandle;
        }

        /// <summary>Reads as many bytes as the stream holds.</summary>
        public int Read(long indexGroup, long indexOffset, AdsStream dataStream)
        {
            return Read(indexGroup, indexOffset, dataStream, 0, (int)dataStream.Length);
        }

        public int Read(long indexGroup, long indexOffset, AdsStream dataStream, int offset, int length)
        {
            var project = Plc.Project;
            byte[] data;
            using (var memory = plc.OpenMemory())
            {
                data = ReadArea(project, memory, indexGroup, indexOffset, length);
            }
            WriteReply(dataStream, offset, length, data);
            return data.Length;
        }

        /// <summary>
        /// Only the sum read (group 0xF080, offset = entry count): the request holds one (group, offset, length) entry
        /// of 3 x 4 bytes per read; the reply holds one 4-byte error code per entry, then each entry's data in turn
        /// (zeros where the entry failed).
        /// </summary>
        public int ReadWrite(long indexGroup, long indexOffset, AdsStream rdDataStream, int rdOffset, int rdLength, AdsStream wrDataStream, int wrOffset, int wrLength)
        {
            if (indexGroup != (long)AdsReservedIndexGroups.SumCommandRead)
            {
                throw new AdsErrorException("Service not supported: read/write on index group " + indexGroup, AdsErrorException.ServiceNotSupported);
            }
            var count = (int)indexOffset;
            var request = ReadRequest(wrDataStream, wrOffset, wrLength);
            if (count < 0 || request.Length < 12 * count)
            {
                throw new AdsErrorException(string.Format("Sum read of {0} entries in {1} bytes", count, request.Length), AdsErrorException.InvalidSize);
            }
            var project = Plc.Project;
            var reply = new MemoryStream();
            var values = new MemoryStream();
            using (var memory = plc.OpenMemory())
            using (var replyWriter = new BinaryWriter(reply))
            {
                for (int i = 0; i < count; i++)
                {
                    var length = BitConverter.ToInt32(request, 12 * i + 8);
                    var data = new byte[length];
                    var error = 0;
                    try
                    {
                        data = ReadArea(project, memory, BitConverter.ToUInt32(request, 12 * i), BitConverter.ToUInt32(request, 12 * i + 4), length);
                    }
                    catch (AdsErrorException e)
                    {
                        error = e.ErrorCode;
                    }
                    replyWriter.Write(error);
                    values.Write(data, 0, data.Length);
                }
                replyWriter.Write(values.ToArray());
                replyWriter.Flush();
                WriteReply(rdDataStream, rdOffset, rdLength, reply.ToArray());
                return (int)reply.Length;
            }
        }

        private byte[] ReadArea(TpyProject project, Stream memory, long indexGroup, long indexOffset, int length)
        {
            if (indexGroup == (long)AdsReservedIndexGroups.SymbolValueByHandle)
            {
                if (!handles.TryGetValue((int)indexOffset, out var symbol))
                {
                    throw new AdsErrorException("Invalid handle " + indexOffset, AdsErrorException.InvalidIndexOffset);
                }
                if (length > symbol.ByteSize)
                {
                    throw new AdsErrorException(string.Format("{0} has {1} bytes, not {2}", symbol.Name, symbol.ByteSize, length), AdsErrorException.InvalidSize);
                }
                indexGroup = symbol.IndexGroup;
                indexOffset = symbol.IndexOffset;
            }
            return StandInPlc.ReadMemory(memory, project.Address(indexGroup, indexOffset, length), length);
        }

        private static byte[] ReadRequest(AdsStream stream, int offset, int length)
        {
            if (offset < 0 || length < 0 || offset + length > stream.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(length), "The request lies outside the stream");
            }
            var request = new byte[length];
            Buffer.BlockCopy(stream.GetBuffer(), stream.origin + offset, request, 0, length);
            return request;
        }

        /// <summary>The reply lands at origin + offset of the stream's backing array.</summary>
        private static void WriteReply(AdsStream stream, int offset, int length, byte[] reply)
        {
            if (reply.Length > length)
            {
                throw new AdsErrorException(string.Format("The reply has {0} bytes, the stream takes {1}", reply.Length, length), AdsErrorException.InvalidSize);
            }
            if (stream.Length < offset + reply.Length)
            {
                stream.SetLength(offset + reply.Length);
            }
            Buffer.BlockCopy(reply, 0, stream.GetBuffer(), stream.origin + offset, reply.Length);
        }

        public void Dispose()
        {
            plc = null;
            handles.Clear();
        }
    }
}
