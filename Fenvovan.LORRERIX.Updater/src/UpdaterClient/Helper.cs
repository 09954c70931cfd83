/*
 * Formats UTC times for reports as yyyy-MM-ddTHH:mm:ssZ, dropping fractional seconds.
 */
using System;
using System.Globalization;

namespace Fenvovan.LORRERIX.Updater.UpdaterClient
{
    public static class Helper
    {
        /// <summary>
        /// The caller must pass a UTC time, since Z is appended without conversion.
        /// </summary>
        public static string GetIsoTime( DateTime utcTime )
        {
            return utcTime.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "Z";
        }
    }
}
