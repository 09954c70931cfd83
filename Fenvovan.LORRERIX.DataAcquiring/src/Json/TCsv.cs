/*
 * Writes one dictionary as a tab-separated row into either a StringBuilder or a StreamWriter,
 * optionally preceded by a header row of its keys. Both overloads snapshot the entries into one
 * array, so the header and value columns follow the same dictionary enumeration order within a
 * call. The stream overload also flushes under a static lock shared by every call.
 */
namespace Fenvovan.LORRERIX.DataAcquiring.Json
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    public class TCsv
    {
        private static object flushLock = new object();

        public static void Write(bool writeHeaders, StringBuilder sb, Dictionary<string, object> data)
        {
            var separator = '\t';

            var dataArray = data.
                Select(x => new KeyValuePair<string, object>(x.Key, x.Value)).
                ToArray();

            if (writeHeaders)
            {
                for (var i = 0; i < dataArray.Length; i++)
                {
                    if (i != 0) sb.Append(separator);
                    sb.Append(dataArray[i].Key);
                }
                sb.AppendLine();
            }

            for (var i = 0; i < dataArray.Length; i++)
            {
                if (i != 0) sb.Append(separator);
                // A char[] is appended as its characters; through the object overload it would be
                // written as its type name instead.
                if (dataArray[i].Value is char[])
                    sb.Append(dataArray[i].Value as char[]);
                else
                    sb.Append(dataArray[i].Value);
            }
            sb.AppendLine();
        }

        public static void Write(bool writeHeaders, StreamWriter sw, Dictionary<string, object> data)
        {
            var separator = '\t';

            var dataArray = data.
                Select(x => new KeyValuePair<string, object>(x.Key, x.Value)).
                ToArray();

            if (writeHeaders)
            {
                for (var i = 0; i < dataArray.Length; i++)
                {
                    if (i != 0) sw.Write(separator);
                    sw.Write(dataArray[i].Key);
                }
                sw.WriteLine();
            }

            for (var i = 0; i < dataArray.Length; i++)
            {
                if (i != 0) sw.Write(separator);
                if (dataArray[i].Value is char[])
                    sw.Write(dataArray[i].Value as char[]);
                else
                    sw.Write(dataArray[i].Value);
            }
            sw.WriteLine();
            // The lock covers only Flush, not the writes above it, so it serializes flushes across
            // all writers but does not keep rows from different threads apart.
            lock (flushLock)
            {
                sw.Flush(); 

            }
        }
    }
}
