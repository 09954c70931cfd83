/*
 * Flattens a PLC type tree into a flat, offset-ordered list of typed properties. GetTypes
 * normalizes the ADS symbol name, asks the project info for the matching type tree, and has
 * OffsetTree place it at offset 0. Traverse then collects every leaf under a path name, and
 * FromTypeTreeNode turns each leaf into a PlcProperty with byte offset and size, sorted by offset.
 * GetTypeTree does the same first steps but wraps the whole offset tree instead of flattening it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TwinCAT.Ads;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector.GlobalControl
{
    public static class AdsGlobalControlExtension
    {
        /// <summary>
        /// Recurses depth-first and returns only leaves (nodes whose children is null), each paired
        /// with its full path; a node with an empty, non-null children list contributes nothing.
        /// Names are joined with "." except at the root or for an array item, whose name is
        /// appended directly, so prefix "A" and child "B" give "A.B".
        /// </summary>
        public static List<KeyValuePair<string, TypeTree>> Traverse(TypeTree offsetTree, string prefix)
        {
            var path = (offsetTree.IsArrayItem || prefix == string.Empty) ?
                prefix + offsetTree.Name :
                prefix + "." + offsetTree.Name;
            if (offsetTree.children != null)
            {
                var result = new List<KeyValuePair<string, TypeTree>>();
                foreach (var item in offsetTree.children)
                {
                    result.AddRange(Traverse(item, path));
                }
                return result;
            }
            return new List<KeyValuePair<string, TypeTree>>() { new KeyValuePair<string, TypeTree>(path, offsetTree) };
        }

        /// <summary>
        /// Return list of LORRERIX types. Type has information about offset from the beginning of ADS symbol structure and length and type of variable.
        /// </summary>
        public static List<PlcProperty> GetTypes(this PlcProjectInfo info, ITcAdsSymbol header)
        {
            string[] splittedname = GetNormalizedHeaderName(header);
            var typeTree = info.GetTypeTree(splittedname);
            // ToDictionary throws ArgumentException if two leaves produce the same path.
            return Traverse(info.OffsetTree(typeTree, 0), string.Empty).ToDictionary(x => x.Key, y => y.Value).Select(x => FromTypeTreeNode(x)).OrderBy(x => x.Offset).ToList();
        }

        /// <summary>
        /// Splits on '.'; a name with a leading dot yields an empty first segment, which is dropped
        /// and the dot re-attached, so ".A.B" becomes [".A", "B"] while "A.B" stays ["A", "B"].
        /// </summary>
        public static string[] GetNormalizedHeaderName(ITcAdsSymbol header)
        {
            var splittedname = header.Name.Split(new char[] { '.' });
            if (splittedname[0] != string.Empty)
            {
                return splittedname;
            }
            splittedname[1] = "." + splittedname[1];
            return splittedname.Skip(1).ToArray();
        }

        public static PlcProperty FromTypeTreeNode(KeyValuePair<string, TypeTree> pair)
        {
            var offsetTree = pair.Value;
            // Bit values become bytes by shifting right 3, which drops any remainder: 20 bits
            // gives 2, and a 1-bit field gets size 0.
            var offset = offsetTree.BitsOff >> 3;
            var size = offsetTree.BitSize >> 3;
            var property = PlcPropertyFactory.GetProperty(offsetTree.BinaryType);
            // The path is upper-cased, so "a.b" is stored as "A.B".
            property.Name = pair.Key.ToUpper();
            property.Offset = offset;
            property.Size = size;
            return property;
        }
        public static PlcPropertyTree GetTypeTree(this PlcProjectInfo info, ITcAdsSymbol header)
        {
            var splittedname = GetNormalizedHeaderName(header);
            var typeTree = info.GetTypeTree(splittedname);
            return new PlcPropertyTree(info.OffsetTree(typeTree, 0));
        }
    }
}
