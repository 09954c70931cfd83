/*
 * Converts a byte array to uppercase hexadecimal text, two characters per byte, using a 256-entry
 * table built once when the class loads.
 */
namespace Fenvovan.LORRERIX.DataAcquiring.Json
{
    public class THex
    {
        private static readonly uint[] _lookup32 = CreateLookup32();

        private static uint[] CreateLookup32()
        {
            var result = new uint[256];
            for (var i = 0; i < 256; i++)
            {
                var s = i.ToString("X2");
                // Each entry packs both digits into one uint, the first in the low 16 bits and the
                // second in the high 16; e.g. 0xAB stores 'A' + ('B' << 16).
                result[i] = s[0] + ((uint) s[1] << 16);
            }
            return result;
        }

        public static char[] ByteArrayToHexViaLookup32(byte[] bytes)
        {
            var lookup32 = _lookup32;
            var result = new char[bytes.Length * 2];
            for (var i = 0; i < bytes.Length; i++)
            {
                var val = lookup32[bytes[i]];
                result[2 * i] = (char) val;
                result[2 * i + 1] = (char) (val >> 16);
            }
            return result;
        }
    }
}
