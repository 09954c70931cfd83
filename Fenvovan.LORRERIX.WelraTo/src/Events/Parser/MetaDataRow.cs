/*
 * One parsed META line as an ordered list of key/value pairs, in which keys may repeat.
 */
namespace Fenvovan.LORRERIX.WelraTo.Events.Parser
{
    using System.Collections.Generic;

    public class MetaDataRow
    {
        public readonly List<KeyValuePair<string, string>> ParsedRows;

        public MetaDataRow(List<KeyValuePair<string, string>> row)
        {
            this.ParsedRows = row;
        }
    }
}
