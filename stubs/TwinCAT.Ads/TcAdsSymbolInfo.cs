// Stands in for TwinCAT.Ads.TcAdsSymbolInfo of Beckhoff's TwinCAT.Ads.dll: one PLC symbol as the symbol upload
// gives it, with its sub-symbols (structure members, array elements) and its next sibling.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TwinCAT.Ads.StandIn;

namespace TwinCAT.Ads
{
    public class TcAdsSymbolInfo : ITcAdsSymbol5
    {
        private readonly TpyProject project;
        private readonly TpyTypeRef typeRef;
        private ReadOnlyCollection<TcAdsSymbolInfo> subSymbols;

        /// <summary>The full name, e.g. ".sHmi2Com.asAxis[2].nPos".</summary>
        public string Name { get; }
        /// <summary>The last part of the name: "nPos" for a member, "[2]" for an array element.</summary>
        public string ShortName { get; }
        public long IndexGroup { get; }
        public long IndexOffset { get; }
        public int BitSize { get; }
        public int ByteSize => (BitSize + 7) / 8;
        public int Size => ByteSize;
        public string Type => typeRef.Name;
        public AdsDatatypeId DataTypeId { get; }
        public AdsDatatypeId Datatype => DataTypeId;
        public string Comment { get; }
        public bool IsArray { get; }
        public bool IsPointer => typeRef.Pointer > 0;
        public TcAdsSymbolInfo NextSymbol { get; internal set; }

        internal TcAdsSymbolInfo(TpyProject project, string name, string shortName, long indexGroup, long indexOffset, int bitSize, TpyTypeRef typeRef, string comment)
        {
            this.project = project;
            this.typeRef = typeRef;
            Name = name;
            ShortName = shortName;
            IndexGroup = indexGroup;
            IndexOffset = indexOffset;
            BitSize = bitSize;
            Comment = comment;
            DataTypeId = project.GetDataTypeId(typeRef);
            IsArray = !IsPointer && project.Resolve(typeRef)?.IsArray == true;
        }

        public ReadOnlyCollection<TcAdsSymbolInfo> SubSymbols
        {
            get
            {
                if (subSymbols == null)
                {
                    subSymbols = new ReadOnlyCollection<TcAdsSymbolInfo>(CreateSubSymbols());
                }
                return subSymbols;
            }
        }

        public int SubSymbolCount => SubSymbols.Count;

        public TcAdsSymbolInfo FirstSubSymbol => SubSymbols.Count == 0 ? null : SubSymbols[0];

        private List<TcAdsSymbolInfo> CreateSubSymbols()
        {
            var list = new List<TcAdsSymbolInfo>();
            var dataType = IsPointer ? null : project.Resolve(typeRef);
            if (dataType != null && dataType.IsArray)
            {
                var elementBits = BitSize / dataType.Elements;
                for (int i = 0; i < dataType.Elements; i++)
                {
                    var index = "[" + (dataType.LBound + i) + "]";
                    list.Add(new TcAdsSymbolInfo(project, Name + index, index, IndexGroup, IndexOffset + i * elementBits / 8, elementBits, dataType.Type, null));
                }
            }
            else if (dataType != null)
            {
                foreach (var item in dataType.SubItems)
                {
                    list.Add(new TcAdsSymbolInfo(project, Name + "." + item.Name, item.Name, IndexGroup, IndexOffset + item.BitOffs / 8, item.BitSize, item.Type, item.Comment));
                }
            }
            for (int i = 1; i < list.Count; i++)
            {
                list[i - 1].NextSymbol = list[i];
            }
            return list;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
