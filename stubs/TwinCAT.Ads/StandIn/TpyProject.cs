// Part of the PLC stand-in behind the TwinCAT.Ads replacement (stands in for the PLC's symbol table): reads the
// symbols and data types of a TwinCAT 2 project file (.tpy) and lays the PLC memory out from them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace TwinCAT.Ads.StandIn
{
    /// <summary>A type as a .tpy names it: the type name with its decoration (the DataType id) and pointer count.</summary>
    public class TpyTypeRef
    {
        public string Name;
        public string Decoration;
        public int Pointer;
    }

    public class TpySubItem
    {
        public string Name;
        public TpyTypeRef Type;
        public string Comment;
        public int BitSize;
        public int BitOffs;
    }

    /// <summary>A DataType element: a structure (SubItems), an array (ArrayInfo, element Type) or an alias (Type).</summary>
    public class TpyDataType
    {
        public string Name;
        public string Decoration;
        public int BitSize;
        public TpyTypeRef Type;
        public bool IsArray;
        public int LBound;
        public int Elements;
        public List<TpySubItem> SubItems = new List<TpySubItem>();
    }

    public class TpySymbol
    {
        public string Name;
        public TpyTypeRef Type;
        public long IndexGroup;
        public long IndexOffset;
        public int BitSize;
        public string Comment;
    }

    public class TpyProject
    {
        private static readonly Dictionary<string, AdsDatatypeId> BaseTypes = new Dictionary<string, AdsDatatypeId>(StringComparer.OrdinalIgnoreCase)
        {
            { "BOOL", AdsDatatypeId.ADST_BIT },
            { "BIT", AdsDatatypeId.ADST_BIT },
            { "SINT", AdsDatatypeId.ADST_INT8 },
            { "BYTE", AdsDatatypeId.ADST_UINT8 },
            { "USINT", AdsDatatypeId.ADST_UINT8 },
            { "INT", AdsDatatypeId.ADST_INT16 },
            { "WORD", AdsDatatypeId.ADST_UINT16 },
            { "UINT", AdsDatatypeId.ADST_UINT16 },
            { "DINT", AdsDatatypeId.ADST_INT32 },
            { "DWORD", AdsDatatypeId.ADST_UINT32 },
            { "UDINT", AdsDatatypeId.ADST_UINT32 },
            { "TIME", AdsDatatypeId.ADST_UINT32 },
            { "TOD", AdsDatatypeId.ADST_UINT32 },
            { "TIME_OF_DAY", AdsDatatypeId.ADST_UINT32 },
            { "DATE", AdsDatatypeId.ADST_UINT32 },
            { "DT", AdsDatatypeId.ADST_UINT32 },
            { "DATE_AND_TIME", AdsDatatypeId.ADST_UINT32 },
            { "LINT", AdsDatatypeId.ADST_INT64 },
            { "ULINT", AdsDatatypeId.ADST_UINT64 },
            { "LWORD", AdsDatatypeId.ADST_UINT64 },
            { "REAL", AdsDatatypeId.ADST_REAL32 },
            { "LREAL", AdsDatatypeId.ADST_REAL64 },
            { "STRING", AdsDatatypeId.ADST_STRING },
        };

        public readonly List<TpySymbol> Symbols = new List<TpySymbol>();
        public readonly List<TpyDataType> DataTypes = new List<TpyDataType>();
        private readonly Dictionary<string, TpyDataType> byDecoration = new Dictionary<string, TpyDataType>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, TpyDataType> byName = new Dictionary<string, TpyDataType>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Start of each index group's area in the memory file, and the area's length in bytes.</summary>
        public readonly SortedDictionary<long, long> AreaStart = new SortedDictionary<long, long>();
        public readonly Dictionary<long, long> AreaLength = new Dictionary<long, long>();
        public long MemoryLength { get; private set; }

        public static TpyProject Load(string path)
        {
            var project = new TpyProject();
            var root = XDocument.Load(path).Root;
            foreach (var element in root.Descendants("DataType"))
            {
                var dataType = new TpyDataType
                {
                    Name = Text(element, "Name"),
                    Decoration = (string)element.Element("Name")?.Attribute("Decoration"),
                    BitSize = Number(element, "BitSize"),
                    Type = TypeRef(element.Element("Type")),
                };
                var arrayInfo = element.Element("ArrayInfo");
                if (arrayInfo != null)
                {
                    dataType.IsArray = true;
                    dataType.LBound = Number(arrayInfo, "LBound");
                    dataType.Elements = Number(arrayInfo, "Elements");
                }
                foreach (var item in element.Elements("SubItem"))
                {
                    dataType.SubItems.Add(new TpySubItem
                    {
                        Name = Text(item, "Name"),
                        Type = TypeRef(item.Element("Type")),
                        Comment = Text(item, "Comment"),
                        BitSize = Number(item, "BitSize"),
                        BitOffs = Number(item, "BitOffs"),
                    });
                }
                project.DataTypes.Add(dataType);
                if (dataType.Decoration != null)
                {
                    project.byDecoration[dataType.Decoration] = dataType;
                }
                if (dataType.Name != null && !project.byName.ContainsKey(dataType.Name))
                {
                    project.byName[dataType.Name] = dataType;
                }
            }
            foreach (var element in root.Descendants("Symbol"))
            {
                project.Symbols.Add(new TpySymbol
                {
                    Name = Text(element, "Name"),
                    Type = TypeRef(element.Element("Type")),
                    IndexGroup = Number(element, "IGroup", "IndexGroup"),
                    IndexOffset = Number(element, "IOffset", "IndexOffset"),
                    BitSize = Number(element, "BitSize"),
                    Comment = Text(element, "Comment"),
                });
            }
            project.LayOutMemory();
            return project;
        }

        /// <summary>
        /// Each index group gets one area, as long as its farthest symbol reaches; the areas follow each other in
        /// group order.
        /// </summary>
        private void LayOutMemory()
        {
            foreach (var group in Symbols.GroupBy(x => x.IndexGroup).OrderBy(x => x.Key))
            {
                AreaStart[group.Key] = MemoryLength;
                AreaLength[group.Key] = group.Max(x => x.IndexOffset + (x.BitSize + 7) / 8);
                MemoryLength += AreaLength[group.Key];
            }
        }

        /// <summary>The position of (group, offset) in the memory file, or an ADS error when the PLC has no such address.</summary>
        public long Address(long indexGroup, long indexOffset, int length)
        {
            if (!AreaStart.TryGetValue(indexGroup, out var start))
            {
                throw new AdsErrorException("Invalid index group " + indexGroup, AdsErrorException.InvalidIndexGroup);
            }
            if (indexOffset < 0 || length < 0 || indexOffset + length > AreaLength[indexGroup])
            {
                throw new AdsErrorException(string.Format("Invalid index offset {0} (+{1}) in group {2}", indexOffset, length, indexGroup), AdsErrorException.InvalidIndexOffset);
            }
            return start + indexOffset;
        }

        /// <summary>The DataType a type names, following aliases; null for a base type, a pointer or an unknown name.</summary>
        public TpyDataType Resolve(TpyTypeRef type)
        {
            return type.Pointer > 0 ? null : Follow(ref type);
        }

        /// <summary>
        /// A pointer is an address; a structure, an array or an enumeration is a big type; an alias is the type it
        /// ends at.
        /// </summary>
        public AdsDatatypeId GetDataTypeId(TpyTypeRef type)
        {
            if (type.Pointer > 0)
            {
                return AdsDatatypeId.ADST_UINT32;
            }
            var dataType = Follow(ref type);
            if (dataType == null && IsBaseType(type.Name))
            {
                return BaseTypes[BaseName(type.Name)];
            }
            return AdsDatatypeId.ADST_BIGTYPE;
        }

        /// <summary>
        /// Follows aliases to the structure, array or enumeration a type ends at (null when it ends at a base type or
        /// an unknown name); type is left at the last type named on the way.
        /// </summary>
        private TpyDataType Follow(ref TpyTypeRef type)
        {
            for (int depth = 0; depth < 32; depth++)
            {
                var dataType = Lookup(type);
                if (dataType == null || dataType.IsArray || dataType.SubItems.Count > 0 || dataType.Type == null)
                {
                    return dataType;
                }
                type = dataType.Type;
            }
            return null;
        }

        /// <summary>A type is found by its decoration first, then by name unless it is a base type.</summary>
        private TpyDataType Lookup(TpyTypeRef type)
        {
            TpyDataType dataType;
            if (type.Decoration != null && byDecoration.TryGetValue(type.Decoration, out dataType))
            {
                return dataType;
            }
            if (IsBaseType(type.Name))
            {
                return null;
            }
            byName.TryGetValue(type.Name ?? string.Empty, out dataType);
            return dataType;
        }

        /// <summary>The root symbols as the symbol upload gives them, each chained to the next.</summary>
        public List<TcAdsSymbolInfo> CreateSymbols()
        {
            var list = Symbols.Select(x => new TcAdsSymbolInfo(this, x.Name, x.Name.Split('.').Last(), x.IndexGroup, x.IndexOffset, x.BitSize, x.Type, x.Comment)).ToList();
            for (int i = 1; i < list.Count; i++)
            {
                list[i - 1].NextSymbol = list[i];
            }
            return list;
        }

        private static bool IsBaseType(string name)
        {
            return name != null && BaseTypes.ContainsKey(BaseName(name));
        }

        /// <summary>"STRING(80)" is a STRING.</summary>
        private static string BaseName(string name)
        {
            var bracket = name.IndexOf('(');
            return (bracket < 0 ? name : name.Substring(0, bracket)).Trim();
        }

        private static TpyTypeRef TypeRef(XElement element)
        {
            if (element == null)
            {
                return null;
            }
            return new TpyTypeRef
            {
                Name = element.Value.Trim(),
                Decoration = (string)element.Attribute("Decoration"),
                Pointer = (int?)element.Attribute("Pointer") ?? 0,
            };
        }

        private static string Text(XElement element, string name)
        {
            return element.Element(name)?.Value.Trim();
        }

        private static int Number(XElement element, params string[] names)
        {
            var text = names.Select(x => Text(element, x)).FirstOrDefault(x => x != null);
            return text == null ? 0 : int.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
