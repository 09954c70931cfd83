/*
 * Turns a PLC variable description into a tree of evaluator delegates that decode it from one
 * shared byte buffer. The description is either a TypeTree node or an ADS symbol with its linked
 * sub-symbols. Each node becomes one of three shapes: a leaf wraps a single PlcProperty's
 * GetValue, an array gathers its children's results, and a structure pairs each child's name with
 * its result. Children are built recursively as their own trees, and every level gets the whole
 * buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TwinCAT.Ads;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector.GlobalControl
{
    public class PlcPropertyTree : PlcProperty
    {
        public delegate object Evaluate(byte[] data);

        public readonly Evaluate EvalFunc;
        public readonly Evaluate[] EvalFuncArray;
        /// <summary>
        /// Set only for structure nodes; pairs follow child order, and repeated names stay as
        /// separate pairs.
        /// </summary>
        public KeyValuePair<string, Evaluate>[] EvalFuncDict;

        public PlcPropertyTree(TypeTree root) : base(typeof(Dictionary<string, object>))
        {
            // Bits become bytes by shifting right three places: BitsOff 40 gives Offset 5, and a
            // one-bit BitSize gives Size 0.
            Offset = root.BitsOff >> 3;
            Size = root.BitSize >> 3;
            if (root.children == null || root.children.Count == 0)
            {
                // A node without children is a leaf, decoded by one property built from the node
                // under an empty key.
                var prop = AdsGlobalControlExtension.FromTypeTreeNode(new KeyValuePair<string, TypeTree>(string.Empty, root));
                EvalFunc = prop.GetValue;
                return;
            }

            if (root.IsArray)
            {
                var evals = new Evaluate[root.children.Count];
                for (int i = 0; i < root.children.Count; i++)
                {
                    evals[i] = new PlcPropertyTree(root.children[i]).GetValue;
                }
                EvalFuncArray = evals;
                
                EvalFunc = EvalList;
                return;
            }

            var evalDict = new KeyValuePair<string, Evaluate>[root.children.Count];
            for (int i = 0; i < root.children.Count; i++)
            {
                Evaluate eval = new PlcPropertyTree(root.children[i]).GetValue;
                string key = root.children[i].Name;
                evalDict[i] = new KeyValuePair<string, Evaluate>(key, eval);
            }

            this.EvalFuncDict = evalDict;
            EvalFunc = EvalDict;

        }

        public PlcPropertyTree(TcAdsSymbolInfo symbol, long indexOffset) : base(typeof(Dictionary<string, object>))
        {
            // Offset is relative to the read block: IndexOffset 0x4010 against indexOffset 0x4000
            // gives 16.
            Offset = (int)(symbol.IndexOffset - indexOffset);
            Size = symbol.BitSize >> 3;
            // Directly from the type.
            if (symbol.FirstSubSymbol == null)
            {
                var prop = PlcPropertyFromAds(symbol, indexOffset, shortName: true);
                EvalFunc = prop.GetValue;
                return;
            }
           
            if (symbol.IsArray)
            {
                var l = new List<Evaluate>();
                for (var i = symbol.FirstSubSymbol; i != null; i = i.NextSymbol)
                {
                    if (i.IsPointer == false)
                    {
                        l.Add(new PlcPropertyTree(i, indexOffset).GetValue);
                    }
                    else
                    {
                        // A pointer member stops construction of the whole tree.
                        throw new Exception("Correctly cover pointers.");
                    }
                }
                EvalFuncArray = l.ToArray();
                EvalFunc = EvalList;
                return;
            }
            var dict = new List<KeyValuePair<string, Evaluate>>();
            for (var i = symbol.FirstSubSymbol; i != null; i = i.NextSymbol)
            {
                if (i.IsPointer == false)
                {
                    Evaluate eval = new PlcPropertyTree(i, indexOffset).GetValue;
                    // Only the part after the last dot becomes the key, so "MAIN.drive.speed"
                    // gives "speed".
                    string[] p = i.Name.Split('.');
                    string key = p[p.Length - 1];
                    dict.Add(new KeyValuePair<string, Evaluate>(key, eval));
                }
                else
                {
                    throw new Exception("Correctly cover pointers.");
                }
            }
            this.EvalFuncDict = dict.ToArray();
            EvalFunc = this.EvalDict;
        }


        /// <summary>
        /// Evaluates every element against the same buffer and returns an object[] in element
        /// order.
        /// </summary>
        public object EvalList(byte[] data)
        {
            var arr = new object[EvalFuncArray.Length];
            for (int i = 0; i < EvalFuncArray.Length; i++)
            {
                arr[i] = EvalFuncArray[i](data);
            }
            return arr;
        }

        /// <summary>
        /// Returns an array of key/value pairs rather than a dictionary, so order is kept and
        /// repeated keys do not throw.
        /// </summary>
        public object EvalDict(byte[] data)
        {
            var arr = new KeyValuePair<string, object>[EvalFuncDict.Length];
            for (int i = 0; i < EvalFuncDict.Length; i++)
            {
                arr[i] = new KeyValuePair<string, object>(EvalFuncDict[i].Key, EvalFuncDict[i].Value(data));
            }
            return arr;
        }

        /// <summary>
        /// Runs whichever evaluator the constructor chose; the buffer must reach every offset used
        /// in the subtree.
        /// </summary>
        public override object GetValue(byte[] data)
        {
            return EvalFunc(data);
        }
    }
}
