using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector.GlobalControl
{
    /// <summary>
    /// Marks the type layouts built from a project file.
    /// </summary>
    public interface ITypeTree
    {
    }

    /// <summary>
    /// A data type of the project file: a structure (SubItem), an array (ArrayInfo over the element
    /// Type) or an alias or enumeration of a basic Type.
    /// </summary>
    public class DataType
    {
        public FenvovanName Name { get; set; }

        public int BitSize { get; set; }

        public FenvovanType Type { get; set; }

        public ArrayInfo ArrayInfo { get; set; }

        [XmlElement("SubItem")]
        public List<SubItem> SubItem { get; set; } = new List<SubItem>();
    }

    /// <summary>
    /// The symbols and data types of a TwinCAT 2 project file (.tpy). Data types are found by the
    /// Decoration of a type reference.
    /// </summary>
    [XmlRoot(ElementName = "PlcProjectInfo")]
    public class PlcProjectInfo
    {
        [XmlArray("DataTypes")]
        [XmlArrayItem("DataType")]
        public List<DataType> DataTypes { get; set; }

        [XmlArray("Symbols")]
        [XmlArrayItem("Symbol")]
        public List<Symbol> Symbols { get; set; }

        /// <summary>
        /// Reads a project file; DTDs are ignored and nothing external is fetched.
        /// </summary>
        public static PlcProjectInfo Deserialize(string path)
        {
            // The project file names a symbol's address IGroup and IOffset.
            var overrides = new XmlAttributeOverrides();
            overrides.Add(typeof(Symbol), nameof(Symbol.IndexGroup), new XmlAttributes { XmlElements = { new XmlElementAttribute("IGroup") } });
            overrides.Add(typeof(Symbol), nameof(Symbol.IndexOffset), new XmlAttributes { XmlElements = { new XmlElementAttribute("IOffset") } });
            XmlSerializer xs = new XmlSerializer(typeof(PlcProjectInfo), overrides);
            using (StreamReader sr = new StreamReader(path))
            using (XmlReader xr = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                return (PlcProjectInfo)xs.Deserialize(xr);
            }
        }

        /// <summary>
        /// The layout of the variable a symbol path names, e.g. [".sHmi2Com", "asAxis[2]", "nPos"].
        /// The first parts name the symbol (its name may itself hold dots); each further part is a
        /// member, with an optional array index. Offsets of the result are relative to their parent.
        /// </summary>
        public TypeTree GetTypeTree(string[] nameParts)
        {
            var taken = nameParts.Length;
            Symbol symbol = null;
            while (symbol == null && taken > 0)
            {
                var symbolName = string.Join(".", nameParts.Take(taken));
                symbol = Symbols.FirstOrDefault(x => x.Name == symbolName);
                if (symbol == null)
                {
                    taken--;
                }
            }
            if (symbol == null)
            {
                throw new KeyNotFoundException("Can not find symbol [" + string.Join(".", nameParts) + "]");
            }

            var type = symbol.Type;
            var bitSize = symbol.BitSize;
            foreach (var part in nameParts.Skip(taken))
            {
                var match = Regex.Match(part, @"^([^\[]+)(?:\[(-?\d+)\])?$");
                var subItem = GetDataType(type).SubItem.First(x => x.Name == match.Groups[1].Value);
                type = subItem.Type;
                bitSize = subItem.BitSize;
                if (match.Groups[2].Success)
                {
                    var array = GetDataType(type);
                    type = array.Type;
                    bitSize = array.BitSize / array.ArrayInfo.Elements;
                }
            }
            return Build(string.Join(".", nameParts), type, bitSize, 0);
        }

        /// <summary>
        /// A copy of the tree whose offsets count from the start of the root, which itself starts at
        /// bitOffset.
        /// </summary>
        public TypeTree OffsetTree(TypeTree tree, int bitOffset)
        {
            return new TypeTree
            {
                Name = tree.Name,
                BitsOff = bitOffset,
                BitSize = tree.BitSize,
                dataType = tree.dataType,
                Type = tree.Type,
                BinaryType = tree.BinaryType,
                IsArray = tree.IsArray,
                IsArrayItem = tree.IsArrayItem,
                IsPointer = tree.IsPointer,
                children = tree.children?.Select(x => OffsetTree(x, bitOffset + x.BitsOff)).ToList()
            };
        }

        private DataType GetDataType(FenvovanType type)
        {
            return DataTypes.First(x => x.Name != null && x.Name.Decoration == type.Decoration);
        }

        private TypeTree Build(string name, FenvovanType type, int bitSize, int bitsOff)
        {
            var tree = new TypeTree { Name = name, BitSize = bitSize, BitsOff = bitsOff, Type = type.Type, IsPointer = type.Pointer > 0 };
            // Basic types, strings and pointers have no data type entry.
            if (type.Decoration == null || tree.IsPointer)
            {
                tree.BinaryType = TypeDecompiler.GetType(type);
                return tree;
            }

            var dataType = GetDataType(type);
            tree.dataType = dataType;
            if (dataType.ArrayInfo != null)
            {
                var elementBitSize = dataType.BitSize / dataType.ArrayInfo.Elements;
                tree.IsArray = true;
                tree.children = Enumerable.Range(0, dataType.ArrayInfo.Elements).Select(i =>
                {
                    var item = Build("[" + (dataType.ArrayInfo.LBound + i) + "]", dataType.Type, elementBitSize, i * elementBitSize);
                    item.IsArrayItem = true;
                    return item;
                }).ToList();
            }
            else if (dataType.SubItem.Count > 0)
            {
                tree.children = dataType.SubItem.Select(x => Build(x.Name, x.Type, x.BitSize, x.BitOffs)).ToList();
            }
            else
            {
                // An alias or an enumeration reads as its basic type.
                tree.BinaryType = TypeDecompiler.GetType(dataType);
            }
            return tree;
        }
    }
}
