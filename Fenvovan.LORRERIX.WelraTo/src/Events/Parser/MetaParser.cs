/*
 * Turns one line of the form (%%META key=value ...) into a MetaDataRow by walking the characters
 * once with an index. Pairs are split on spaces. A value that starts with a double quote runs to
 * the next unescaped quote, so it may hold spaces, and each \" inside it is kept as a plain quote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace Fenvovan.LORRERIX.WelraTo.Events.Parser
{
    /// <summary>
    /// Parses a single (%%META ...) line into a list of key=value pairs
    /// </summary>
    public class MetaParser : IMetaParser
    {
        public MetaDataRow Parse(string raw)
        {
            StringBuilder key = new StringBuilder(), value = new StringBuilder();
            List<KeyValuePair<string, string>> keyValueList = new List<KeyValuePair<string, string>>();
            if (!raw.StartsWith("(%%META ") || !raw.EndsWith(")"))
            {
                throw new MetaParserException("Each line should at least match regex: (%%META [.]+)");
            }
            // 8 is the length of "(%%META ", so reading starts just after the prefix.
            int i = 8;
            // k indexes the closing ')', which is never read into a pair.
            int k = raw.Length - 1;
            while (i < k)
            {
                //clear
                key.Clear();
                value.Clear();
                //white spaces
                while (i < k && raw[i] == ' ')
                    i++;
                while (i < k && raw[i] != '=')
                    key.Append(raw[i++]);
                if (key.Length == 0)
                {
                    throw new MetaParserException("Key of key=value pair must be non empty!");
                }
                // Reaching k here means the key ran to the end with no '='.
                if (i == k)
                {
                    throw new MetaParserException("Key of key=value pair must be followed by '='!");
                }
                i++;
                if (raw[i] == '"' && raw[i - 1] != '\\')
                {
                    i++;
                    while (raw[i] != '"')
                    {
                        if (raw[i] == '\\' && raw[i + 1] == '"')
                            i++;
                        value.Append(raw[i++]);
                    }
                    i++;
                }
                else
                {
                    while (i < k && raw[i] != ' ')
                        value.Append(raw[i++]);
                }
                // Skips the space after the value; for example, (%%META a=1 b="x y") gives a=1 and
                // b=x y.
                i++;
                //fill list struct
                keyValueList
                    .Add(
                        new KeyValuePair<string, string>(key.ToString(), value.ToString())
                    );
            }
            return new MetaDataRow(keyValueList);
        }
    }
}
