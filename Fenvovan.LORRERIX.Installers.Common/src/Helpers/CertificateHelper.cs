using System;
using System.Linq;
using System.Security.Cryptography;

namespace Fenvovan.LORRERIX.Installers.Common.Helpers
{
    public static class CertificateHelper
    {
        /// <summary>
        /// Separates pem string to lines, skips first and last lines,
        /// merges the rest of the lines to one string and converts this string to byte array.
        /// </summary>
        /// <param name="pemString">Pem string in following format: 
        ///     -----<supportedDataType> <optionalProperty>-----
        ///     <base64 coded data>
        ///     -----<supportedDataType> <optionalProperty>-----
        /// </param>
        public static byte[] GetBytesFromPem(string pemString)
        {
            // All three line-break styles are listed so text with Windows, old Mac or Unix endings
            // splits the same way; "\r\n" comes first so it is not split twice.
            var delimiters = new[]{"\r\n","\r","\n" };
            var lines = pemString.Trim().Split(delimiters, StringSplitOptions.None);
            // Only the first and last lines are dropped, so input with a single line makes the
            // count negative and Take returns nothing.
            var encodedString = string.Join("", lines.Skip(1).Take(lines.Length - 2));
            return Convert.FromBase64String(encodedString);
        }
    }
}
