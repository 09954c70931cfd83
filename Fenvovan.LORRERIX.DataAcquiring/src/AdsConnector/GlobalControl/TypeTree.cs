using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector.GlobalControl
{
    /// <summary>
    /// Describes a type layout in bits. Byte values are bits shifted right by 3.
    /// </summary>
    public class TypeTree : ITypeTree
    {
        public string Name;

        /// <summary>
        /// Offset (in bits) from GlobalMemoryOffset.
        /// </summary>
        public int BitsOff;

        public int BitSize;

        /// <summary>
        /// Offset from the first bit of the memory.
        /// </summary>
        public int GlobalBitsOff;

        public DataType dataType;

        public List<TypeTree> children;

        public string Type;
        
        public Type BinaryType;

        public bool IsArray;
        /// <summary>
        /// True, if child of the tree is array.
        /// </summary>
        public bool IsArrayItem;
        public bool IsPointer;

        public override string ToString()
        {
            // Size is shown truncated to whole bytes, so 36 bits shows as 4 B.
            return $"{Name}[{BitSize >> 3} B]";
        }

    }
}
