/*
 * Builds the PlcProperty subclass for a CLR type; each subclass reads its value from a byte buffer
 * at its Offset. GetProperty tests the type against a fixed sequence and throws for anything
 * unmatched, such as int[], double[] or object. The numeric readers use BitConverter, which
 * follows the host's byte order. Each reader throws if Offset plus the value's width runs past the
 * buffer.
 */
using System;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public class PlcPropertyFactory
    {
        /// <summary>
        /// Always an int reader, independent of any type lookup.
        /// </summary>
        public static PlcProperty GetReturnValueProperty()
        {
            return new PlcPropertyIntReturnValue();
        }

        public static PlcProperty GetProperty(Type type)
        {
            // short[], float[] and byte[] get the same reader as their scalar type, so GetValue
            // returns one element read at Offset.
            if (type == typeof(short) || type == typeof(short[]))
            {
                return new PlcPropertyShort(type);
            }
            if (type == typeof(uint))
            {
                return new PlcPropertyUint(type);
            }
            if (type == typeof(ushort))
            {
                return new PlcPropertyUshort(type);
            }
            if (type == typeof(float) || type == typeof(float[]))
            {
                return new PlcPropertyFloat(type);
            }
            if (type == typeof(byte) || type == typeof(byte[]))
            {
                return new PlcPropertyByte(type);
            }
            if (type == typeof(int))
            {
                return new PlcPropertyInt(type);
            }
            if (type == typeof(double))
            {
                return new PlcPropertyDouble(type);
            }
            if (type == typeof(string))
            {
                return new PlcPropertyString(type);
            }
            if (type == typeof(bool))
            {
                return new PlcPropertyBool(type);
            }
            throw new Exception($"Unknown type:{type.ToString()}");
        }
    }

    public class PlcPropertyShort : PlcProperty
    {
        public PlcPropertyShort(Type type) : base(type, false) { }
        public override object GetValue(byte[] data) => BitConverter.ToInt16(data, Offset);
    }

    public class PlcPropertyUint : PlcProperty
    {
        public PlcPropertyUint(Type type) : base(type, false) { }
        public override object GetValue(byte[] data) => BitConverter.ToUInt32(data, Offset);
    }

    public class PlcPropertyUshort : PlcProperty
    {
        public PlcPropertyUshort(Type type) : base(type, false) { }
        public override object GetValue(byte[] data) => BitConverter.ToUInt16(data, Offset);
    }

    public class PlcPropertyFloat : PlcProperty
    {
        public PlcPropertyFloat(Type type) : base(type, false) { }
        public override object GetValue(byte[] data) => BitConverter.ToSingle(data, Offset);
    }

    public class PlcPropertyByte : PlcProperty
    {
        public PlcPropertyByte(Type type) : base(type, false) { }
        /// <summary>
        /// Reads the single byte at Offset directly and returns it boxed.
        /// </summary>
        public override object GetValue(byte[] data) => data[Offset];
    }

    public class PlcPropertyInt : PlcProperty
    {
        public PlcPropertyInt(Type type) : base(type, false) { }
        public override object GetValue(byte[] data) => BitConverter.ToInt32(data, Offset);
    }

    public class PlcPropertyIntReturnValue : PlcProperty
    {
        public PlcPropertyIntReturnValue() : base(typeof(int), false) { }
        /// <summary>
        /// Reads four bytes at Offset as a 32-bit signed value, like PlcPropertyInt.
        /// </summary>
        public override object GetValue(byte[] data) => BitConverter.ToInt32(data, Offset);
    }

    public class PlcPropertyDouble : PlcProperty
    {
        public PlcPropertyDouble(Type type) : base(type, false) { }

        public override object GetValue(byte[] data) => BitConverter.ToDouble(data, Offset);
    }

    public class PlcPropertyString : PlcProperty
    {
        /// <summary>
        /// This is the only subclass passing true to the base; it reads Size bytes from Offset
        /// through ExtractString.
        /// </summary>
        public PlcPropertyString(Type type) : base(type, true) { }
        public override object GetValue(byte[] data) => ExtractString(data, Offset, Size);
    }

    public class PlcPropertyBool : PlcProperty
    {
        public PlcPropertyBool(Type type) : base(type, false) { }

        /// <summary>
        /// ToBoolean returns true for any nonzero byte at Offset.
        /// </summary>
        public override object GetValue(byte[] data) => BitConverter.ToBoolean(data, Offset);
    }
}
