// Stands in for TwinCAT.Ads.AdsReservedIndexGroups of Beckhoff's TwinCAT.Ads.dll: the index groups the PLC
// reserves for symbol access.
namespace TwinCAT.Ads
{
    public enum AdsReservedIndexGroups
    {
        /// <summary>Reads the value of a symbol by the handle given as index offset.</summary>
        SymbolValueByHandle = 0xF005,
        /// <summary>Reads several (group, offset, length) entries at once; the index offset is the entry count.</summary>
        SumCommandRead = 0xF080
    }
}
