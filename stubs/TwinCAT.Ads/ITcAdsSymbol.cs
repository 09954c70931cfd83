// Stands in for TwinCAT.Ads.ITcAdsSymbol and ITcAdsSymbol5 of Beckhoff's TwinCAT.Ads.dll: what a PLC symbol
// tells about itself.
namespace TwinCAT.Ads
{
    public interface ITcAdsSymbol
    {
        string Name { get; }
        long IndexGroup { get; }
        long IndexOffset { get; }
        /// <summary>Size in bytes.</summary>
        int Size { get; }
        string Type { get; }
        AdsDatatypeId Datatype { get; }
        string Comment { get; }
    }

    public interface ITcAdsSymbol5 : ITcAdsSymbol
    {
        AdsDatatypeId DataTypeId { get; }
        int ByteSize { get; }
    }
}
