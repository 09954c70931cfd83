/*
 * Copies a raw byte buffer into a typed array of a given length.
 */
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector.GlobalControl
{
    public class TypeDeserializer
    {
        private static readonly Dictionary<string, System.Type> cType =
        new Dictionary<string, System.Type>()
            {
                        { "INT",typeof(short) },
                        { "WORD",typeof(ushort) },
                        { "INT16",typeof(short) },
                        { "DWORD",typeof(uint) },
                        { "UDINT",typeof(uint) },
                        { "DINT",typeof(int) },
                        { "REAL",typeof(float) },
                        { "LREAL",typeof(double)},
                        { "BOOL",typeof(bool)},
                        { "TIME", typeof(uint)}
            };

        /// <summary>
        /// totalSize is in bits, so totalSize / 8 bytes are copied from data starting at index into
        /// a new T[elements]. For example, 10 REAL elements with totalSize 320 copy 40 bytes into
        /// 10 floats. BlockCopy requires T to be primitive and throws if the byte count exceeds
        /// either the source range or the destination's byte length.
        /// </summary>
        public T[] GetArrayOfT<T>(byte[] data, int index, int totalSize, int elements)
        {
            //(totalSize >> 3) --> Divide for 8
            var array = new T[elements];
            System.Buffer.BlockCopy(data, index, array, 0, (totalSize >> 3));
            return array;
        }


    }
}
