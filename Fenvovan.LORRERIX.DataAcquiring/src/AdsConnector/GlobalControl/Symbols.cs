/*
 * Plain data holders for PLC symbol, task, directory, array and sub-item descriptions.
 * FenvovanName and FenvovanType carry XML serialization attributes, so their decoration and
 * pointer values are read from element attributes and their main value from the element text.
 * Symbol also exposes these values through TwinCAT's ITcAdsSymbol interface.
 */
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using TwinCAT.Ads;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector.GlobalControl
{
    public struct VariablesCount
    {
        public int Simple { get; set; }
        public int Strings { get; set; }
        public int Arrays { get; set; }
        public int ArrayElements { get; set; }
    }
    public class TaskInfo
    {
        public string Name { get; set; }
        public int CycleTime { get; set; }
        public int CycleTimeUs { get; set; }
    }

    public class DirectoryInfo
    {
        public string Type { get; set; }
        public string Path { get; set; }
    }

    public class ArrayInfo
    {
        public int LBound { get; set; }
        public int Elements { get; set; }
    }

    public class SubItem
    {
        public string Name { get; set; }
        public FenvovanType Type { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Both the size and the offset here are measured in bits, not bytes.
        /// </summary>
        public int BitSize { get; set; }
        public int BitOffs { get; set; }
    }

    public class Symbol : ITcAdsSymbol
    {
        public string Name { get; set; }

        public FenvovanType Type { get; set; }

        public long IndexGroup { get; set; }

        public long IndexOffset { get; set; }

        public int BitSize { get; set; }

        /// <summary>
        /// Converts bits to whole bytes by shifting right three places, and any remainder is
        /// dropped. For example, BitSize 16 gives 2, and BitSize 12 gives 1.
        /// </summary>
        public int Size => BitSize >> 3;

        /// <summary>
        /// This property has no setter or initializer, so it keeps the enum's default value.
        /// </summary>
        public AdsDatatypeId Datatype { get; }

        string ITcAdsSymbol.Type { get; }

        public string Comment { get; set; }
    }

    public class FenvovanName
    {
        [XmlAttribute]
        public string Decoration { get; set; }

        [XmlText]
        public string Name { get; set; }
    }

    public class FenvovanType
    {
        [XmlAttribute]
        public string Decoration { get; set; }

        /// <summary>
        /// Pointer is read from an XML attribute as an integer.
        /// </summary>
        [XmlAttribute]
        public int Pointer { get; set; }

        [XmlText]
        public string Type { get; set; }
    }
}
