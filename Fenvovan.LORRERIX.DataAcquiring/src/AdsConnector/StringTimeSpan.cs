/*
 * Turns a dash-separated string of six parts into seconds. ParseValue splits the string,
 * ParseNumber reads each part, and the constants weight the parts from weeks down to milliseconds.
 */
namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public static class StringTimeSpan
    {
        public static readonly int[] multipliers = new int[] { week, day, hour, minute, 1 };
        public const int minute = 60;
        public const int hour = 60 * 60;
        public const int day = hour * 24;
        public const int week = day * 7;
        /// <summary>
        /// Reads only the leading digits and stops at the first other character, so "12k" gives 12,
        /// and an empty string or a non-digit start gives 0.
        /// </summary>
        public static int ParseNumber(string input)
        {
            var result = 0;
            foreach (var c in input)
            {
                if (c < '0' || c > '9')
                    return result;
                result *= 10;
                result += c - '0';
            }
            return result;
        }
        public static double ParseValue(this string input)
        {
            if (string.IsNullOrWhiteSpace(input)) return 0;
            var parts = input.Split('-');
            if (parts.Length != 6) return 0;
            var k = parts[0];
            // Returns 0 unless the first part has at least four characters and ends in 'k'. For
            // example, "0001k-2-3-4-5-600" gives 604800 + 172800 + 10800 + 240 + 5 + 0.6 =
            // 788645.6.
            if (k.Length < 4 || k[k.Length - 1] != 'k') return 0;
            return ParseNumber(parts[0]) * week + ParseNumber(parts[1])
                * day + ParseNumber(parts[2]) * hour
                + ParseNumber(parts[3]) * minute
                + ParseNumber(parts[4]) + ParseNumber(parts[5]) / 1000.0;
        }
    }
}
