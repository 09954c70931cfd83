namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
	/// <summary>
	/// Pair of Ads-Symbol (<code>IAdsSymbol</code>) and a handle (<code>int</code>).
	/// </summary>
	public class AdsHandle
	{
		public IAdsSymbol AdsSymbol { get; }

		/// <summary>
		/// Handle for access an ads symbol.
		/// </summary>
		/// <remarks>
		/// <code>long</code> at first glance seems more appropriate but the type of AdsClient.CreateVariableHandle is int.
		/// </remarks>
		public int Handle { get; }

		/// <summary>
		/// Pairs a symbol with a handle obtained separately; neither argument is checked, so a null
		/// symbol is stored as given.
		/// </summary>
		public AdsHandle(IAdsSymbol adsSymbol, int handle)
		{
			this.AdsSymbol = adsSymbol;
			this.Handle = handle;
		}
	}
}
