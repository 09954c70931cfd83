/*
 * Converts boxed values to byte or uint, returning 0 for null.
 */
namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public static class Extensions
    {
        public static byte AsByte(this object value)
        {
            if (value == null)
                return 0;

            if (value is int)
                return (byte)(int)value;

            // Any other type must be exactly a boxed byte, or the unbox throws
            // InvalidCastException.
            return (byte)value;
        }

        public static uint AsUInt(this object value) {
            if (value == null)
                return 0;

            return (uint)value;
        }
    }
}
