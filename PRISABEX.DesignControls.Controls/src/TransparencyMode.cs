/*
 * Chooses how Common.BitmapToRegion treats its key colour; the controls pass ColorKeyTransparent.
 */
namespace PRISABEX.DesignControls.Controls
{
	public enum TransparencyMode
	{
		ColorKeyTransparent,
		ColorKeyOpaque
	}
}
