// Part of the PLC stand-in behind the TwinCAT.Ads replacement (stands in for a TwinCAT 2 PLC reached over ADS):
// finds the PLC of an AMS NetId and port through the TWINCAT_ADS_STANDIN setting; its symbols come from a .tpy and
// its memory is a file beside it, so that another process (PlcStandIn.exe) can change values while a program runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace TwinCAT.Ads.StandIn
{
    public class StandInPlc
    {
        /// <summary>
        /// Environment variable naming the stand-in PLCs: entries "AmsNetId:port=path/to/project.tpy", separated by ';'.
        /// </summary>
        public const string Setting = "TWINCAT_ADS_STANDIN";

        /// <summary>PLC strings are single-byte characters.</summary>
        private static readonly Encoding PlcEncoding = Encoding.GetEncoding("iso-8859-1");

        public string NetId { get; }
        public int Port { get; }
        public string TpyPath { get; }
        /// <summary>The PLC memory: "project.tpy" at NetId 1.2.3.4.1.1, port 801 keeps it in "project.1.2.3.4.1.1_801.mem".</summary>
        public string MemoryPath { get; }

        private TpyProject project;
        private DateTime projectTime;

        private StandInPlc(string netId, int port, string tpyPath)
        {
            NetId = netId;
            Port = port;
            TpyPath = Path.GetFullPath(tpyPath);
            MemoryPath = Path.Combine(Path.GetDirectoryName(TpyPath), Path.GetFileNameWithoutExtension(TpyPath) + "." + netId + "_" + port + ".mem");
            // The symbols are read and the memory made at once, so that a missing or broken project fails here.
            Load();
        }

        /// <summary>The PLC the setting names for this NetId and port; none is refused like an unreachable target.</summary>
        public static StandInPlc Find(string netId, int port)
        {
            foreach (var entry in (Environment.GetEnvironmentVariable(Setting) ?? string.Empty).Split(';'))
            {
                var equals = entry.IndexOf('=');
                var colon = equals < 0 ? -1 : entry.LastIndexOf(':', equals);
                if (colon > 0 && string.Equals(entry.Substring(0, colon).Trim(), netId.Trim(), StringComparison.OrdinalIgnoreCase)
                    && int.TryParse(entry.Substring(colon + 1, equals - colon - 1).Trim(), out var entryPort) && entryPort == port)
                {
                    return new StandInPlc(netId.Trim(), port, entry.Substring(equals + 1).Trim());
                }
            }
            throw new AdsErrorException(string.Format("Target machine not found: no PLC at {0}:{1} ({2} names none)", netId, port, Setting), AdsErrorException.TargetMachineNotFound);
        }

        /// <summary>
        /// The project as the .tpy now holds it: a changed .tpy is read again, as a PLC after an online change; the
        /// memory grows to the new layout.
        /// </summary>
        public TpyProject Project
        {
            get
            {
                if (File.GetLastWriteTimeUtc(TpyPath) != projectTime)
                {
                    Load();
                }
                return project;
            }
        }

        private void Load()
        {
            var time = File.GetLastWriteTimeUtc(TpyPath);
            var loaded = TpyProject.Load(TpyPath);
            using (var memory = OpenMemory())
            {
                if (memory.Length < loaded.MemoryLength)
                {
                    memory.SetLength(loaded.MemoryLength);
                }
            }
            project = loaded;
            projectTime = time;
        }

        public FileStream OpenMemory()
        {
            return new FileStream(MemoryPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
        }

        public static byte[] ReadMemory(Stream memory, long address, int length)
        {
            var data = new byte[length];
            memory.Position = address;
            var read = 0;
            while (read < length)
            {
                var count = memory.Read(data, read, length - read);
                if (count == 0)
                {
                    break;
                }
                read += count;
            }
            return data;
        }

        public TcAdsSymbolInfo FindSymbol(string name)
        {
            var symbol = new TcAdsSymbolInfoLoader(Project).FindSymbol(name);
            if (symbol == null)
            {
                throw new AdsErrorException("Symbol not found: " + name, AdsErrorException.SymbolNotFound);
            }
            return symbol;
        }

        /// <summary>Writes a value, given as text, into a symbol that has no sub-symbols.</summary>
        public void Set(string name, string value)
        {
            var symbol = FindSymbol(name);
            if (symbol.FirstSubSymbol != null)
            {
                throw new ArgumentException(name + " has sub-symbols: set them one by one");
            }
            var data = Encode(symbol, value);
            using (var memory = OpenMemory())
            {
                memory.Position = Project.Address(symbol.IndexGroup, symbol.IndexOffset, data.Length);
                memory.Write(data, 0, data.Length);
            }
        }

        /// <summary>The values of the symbol, or of every symbol below it, as text, by full name.</summary>
        public List<KeyValuePair<string, string>> Get(string name)
        {
            var result = new List<KeyValuePair<string, string>>();
            using (var memory = OpenMemory())
            {
                Get(FindSymbol(name), memory, result);
            }
            return result;
        }

        private void Get(TcAdsSymbolInfo symbol, Stream memory, List<KeyValuePair<string, string>> result)
        {
            if (symbol.FirstSubSymbol == null)
            {
                var data = ReadMemory(memory, Project.Address(symbol.IndexGroup, symbol.IndexOffset, symbol.ByteSize), symbol.ByteSize);
                result.Add(new KeyValuePair<string, string>(symbol.Name, Decode(symbol, data)));
                return;
            }
            for (var item = symbol.FirstSubSymbol; item != null; item = item.NextSymbol)
            {
                Get(item, memory, result);
            }
        }

        private static bool IsSigned(TcAdsSymbolInfo symbol)
        {
            switch (symbol.DataTypeId)
            {
                case AdsDatatypeId.ADST_UINT8:
                case AdsDatatypeId.ADST_UINT16:
                case AdsDatatypeId.ADST_UINT32:
                case AdsDatatypeId.ADST_UINT64:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>Integers are held in as many bytes as the symbol has, little-endian as on the PLC.</summary>
        private static bool IsInteger(TcAdsSymbolInfo symbol)
        {
            return symbol.DataTypeId != AdsDatatypeId.ADST_BIT && symbol.DataTypeId != AdsDatatypeId.ADST_REAL32
                   && symbol.DataTypeId != AdsDatatypeId.ADST_REAL64 && symbol.DataTypeId != AdsDatatypeId.ADST_STRING
                   && new[] { 1, 2, 4, 8 }.Contains(symbol.ByteSize);
        }

        public static byte[] Encode(TcAdsSymbolInfo symbol, string text)
        {
            var culture = CultureInfo.InvariantCulture;
            switch (symbol.DataTypeId)
            {
                case AdsDatatypeId.ADST_BIT:
                    var flag = text.Trim();
                    return new[] { (byte)(flag == "1" || (flag != "0" && bool.Parse(flag)) ? 1 : 0) };
                case AdsDatatypeId.ADST_REAL32:
                    return BitConverter.GetBytes(float.Parse(text, culture));
                case AdsDatatypeId.ADST_REAL64:
                    return BitConverter.GetBytes(double.Parse(text, culture));
                case AdsDatatypeId.ADST_STRING:
                    // The string keeps its terminating zero inside the symbol, as STRING(80) has 81 bytes.
                    var data = new byte[symbol.ByteSize];
                    var chars = PlcEncoding.GetBytes(text);
                    if (chars.Length >= data.Length)
                    {
                        throw new ArgumentException(string.Format("'{0}' is longer than {1} characters", text, data.Length - 1));
                    }
                    Array.Copy(chars, data, chars.Length);
                    return data;
            }
            if (!IsInteger(symbol))
            {
                throw new ArgumentException(string.Format("{0} ({1}, {2} bytes) takes no value", symbol.Name, symbol.Type, symbol.ByteSize));
            }
            var bits = symbol.ByteSize * 8;
            long value;
            if (IsSigned(symbol))
            {
                value = long.Parse(text, culture);
                if (bits < 64 && (value < -(1L << (bits - 1)) || value >= 1L << (bits - 1)))
                {
                    throw new OverflowException(text + " does not fit " + symbol.Type);
                }
            }
            else
            {
                var unsigned = ulong.Parse(text, culture);
                if (bits < 64 && unsigned >= 1UL << bits)
                {
                    throw new OverflowException(text + " does not fit " + symbol.Type);
                }
                value = unchecked((long)unsigned);
            }
            return BitConverter.GetBytes(value).Take(symbol.ByteSize).ToArray();
        }

        public static string Decode(TcAdsSymbolInfo symbol, byte[] data)
        {
            var culture = CultureInfo.InvariantCulture;
            switch (symbol.DataTypeId)
            {
                case AdsDatatypeId.ADST_BIT:
                    return data[0] != 0 ? "TRUE" : "FALSE";
                case AdsDatatypeId.ADST_REAL32:
                    return BitConverter.ToSingle(data, 0).ToString("R", culture);
                case AdsDatatypeId.ADST_REAL64:
                    return BitConverter.ToDouble(data, 0).ToString("R", culture);
                case AdsDatatypeId.ADST_STRING:
                    var end = Array.IndexOf(data, (byte)0);
                    return PlcEncoding.GetString(data, 0, end < 0 ? data.Length : end);
            }
            if (!IsInteger(symbol))
            {
                return BitConverter.ToString(data);
            }
            var raw = new byte[8];
            Array.Copy(data, raw, data.Length);
            var value = BitConverter.ToInt64(raw, 0);
            var shift = 64 - data.Length * 8;
            return IsSigned(symbol) ? ((value << shift) >> shift).ToString(culture) : ((ulong)value).ToString(culture);
        }
    }
}
