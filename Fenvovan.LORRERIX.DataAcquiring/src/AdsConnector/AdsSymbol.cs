using TwinCAT.Ads;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
	/// <summary>
	/// Holds the index group and index offset of the TwinCat.Ads symbol, the revers-index (array of the plc-properties) and the FullName of the symbol
	/// </summary>
	public class AdsSymbol : IAdsSymbol
	{
		/// <summary>
		/// Entries are the plc properties of this symbol, in the order their values appear.
		/// </summary>
		public PlcProperty[] ReverseIndex { get; }

		/// <summary>
		/// Size of the symbol (length of the revers-index)
		/// </summary>
		public int Size { get; }

		public string SymbolFullName { get; }

		public long IndexGroup { get; }

		public long IndexOffset { get; }

		/// <summary>
		/// Size is fixed from reverseIndex.Length here; a null reverseIndex or header throws. Index
		/// group and offset are copied once from the header.
		/// </summary>
		public AdsSymbol(ITcAdsSymbol header, PlcProperty[] reverseIndex, string symbolFullName)
		{
			this.ReverseIndex = reverseIndex;
			this.Size = reverseIndex.Length;
			this.SymbolFullName = symbolFullName;
			this.IndexGroup = header.IndexGroup;
			this.IndexOffset = header.IndexOffset;
		}
	}
}
