/*
 * Describes where one PLC value sits in a raw read buffer and how to decode it: Offset and Size
 * locate the bytes, and subclasses turn them into an object through GetValue. PlcPropertyFromAds
 * builds an instance from an ADS symbol, picking the .NET type through _mapping.
 * ConcatenatePlcProperies merges several per-request property arrays into one layout, with four
 * return-value bytes per request ahead of all data. The helper readers decode bytes, integers,
 * booleans and zero-terminated strings at Offset.
 */
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using TwinCAT.Ads;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public abstract class PlcProperty
    {
        public string Name;

        public int Offset;

        public int Size;

        public Type Type;

        public readonly bool IsString;

        public abstract object GetValue(byte[] data);

        /// <summary>
        /// Creates new PlcProperty from AdsSymbol <paramref name="adsSymbol"/>.
        /// </summary>
        /// <param name="adsSymbol">Ads symbol containing relevant information.</param>
        /// <param name="globalOfset">Global index offset of all symbols.</param>
        public static PlcProperty PlcPropertyFromAds(ITcAdsSymbol5 adsSymbol, long globalOfset, bool shortName = false)
        {
            // The indexer throws KeyNotFoundException for any data type id missing from _mapping.
            var twincatType = _mapping[adsSymbol.DataTypeId];
            // A two-byte BIGTYPE is read as a 16-bit integer instead of the default int mapping.
            if (adsSymbol.DataTypeId == AdsDatatypeId.ADST_BIGTYPE && adsSymbol.ByteSize == 2)
            {
                twincatType = _mapping[AdsDatatypeId.ADST_INT16];
            }

            PlcProperty property = PlcPropertyFactory.GetProperty(twincatType);
            property.Name = adsSymbol.Name;
            property.Size = adsSymbol.ByteSize;
            // IndexOffset 0x4008 with globalOfset 0x4000 gives Offset 8.
            property.Offset = (int) (adsSymbol.IndexOffset - globalOfset);
            return property;
        }

        /// <summary>
        /// Each array index stands for one byte of the merged buffer, so a multi-byte value fills
        /// several consecutive slots holding the same object. Example: arrays of lengths 4 and 2
        /// give 2*4 + 4 + 2 = 14 slots. The return-value properties sit at offsets 0 and 4, the
        /// first array is shifted by 8 and the second by 12.
        /// </summary>
        public static PlcProperty[] ConcatenatePlcProperies(List<PlcProperty[]> plcProperties)
        {
            if (plcProperties.Count == 0)
            {
                throw new NotImplementedException("At least one symbol must be read!");
            }

            int size = 0;
            size += 4 * plcProperties.Count;

            for (var index = 0; index < plcProperties.Count; index++)
            {
                size += plcProperties[index].Length;
            }

            var newProps = new PlcProperty[size];

            var currentOffset = 0;
            var pI = 0;
            for (var index = 0; index < plcProperties.Count; index++)
            {
                var plcProperty = PlcPropertyFactory.GetReturnValueProperty();
                plcProperty.Offset = currentOffset;
                plcProperty.Size = 4;

                // One return-value property fills four slots, matching the per-byte layout of the
                // data arrays.
                for (int i = 0; i < 4; i++)
                {
                    newProps[pI] = plcProperty;
                    pI++;
                    currentOffset++;
                }
            }

            for (var index = 0; index < plcProperties.Count; index++)
            {
                PlcProperty[] plcProperty = plcProperties[index];

                PlcProperty last = null;
                for (var propertyIndex = 0; propertyIndex < plcProperty.Length; propertyIndex++)
                {
                    // Consecutive slots sharing one property are shifted once. Offsets change in
                    // place on the input objects, so a second call on the same arrays shifts them
                    // again.
                    if (ReferenceEquals(plcProperty[propertyIndex], last) == false)
                    {
                        plcProperty[propertyIndex].Offset += currentOffset;
                        last = plcProperty[propertyIndex];
                    }

                    newProps[pI] = plcProperty[propertyIndex];
                    pI++;
                }

                currentOffset += plcProperty.Length;
            }


            return newProps;
        }

        /// <summary>
        /// Signed and unsigned 8-bit ids both map to byte.
        /// </summary>
        public static Dictionary<AdsDatatypeId, Type> _mapping = new Dictionary<AdsDatatypeId, Type>
        {
            {AdsDatatypeId.ADST_INT16, typeof(short)},
            {AdsDatatypeId.ADST_UINT32, typeof(uint)},
            {AdsDatatypeId.ADST_UINT16, typeof(ushort)},
            {AdsDatatypeId.ADST_REAL32, typeof(float)},
            {AdsDatatypeId.ADST_REAL64, typeof(double)},
            {AdsDatatypeId.ADST_INT8, typeof(byte)},
            {AdsDatatypeId.ADST_UINT8, typeof(byte)},
            {AdsDatatypeId.ADST_INT32, typeof(int)},
            {AdsDatatypeId.ADST_STRING, typeof(string)},
            {AdsDatatypeId.ADST_BIT, typeof(bool)},
            {AdsDatatypeId.ADST_BIGTYPE, typeof(int)},
        };

        public virtual byte GetByteValue(byte[] data)
        {
            return data[Offset];
        }

        public virtual short GetIntValue(byte[] data)
        {
            // BitConverter reads in the machine's byte order and needs two bytes from Offset on.
            return BitConverter.ToInt16(data, Offset);
        }

        public virtual int GetInt32Value(byte[] data)
        {
            return BitConverter.ToInt32(data, Offset);
        }

        public virtual bool GetBoolValue(byte[] data)
        {
            // Any nonzero byte at Offset reads as true.
            return BitConverter.ToBoolean(data, Offset);
        }

        public PlcProperty(Type type, bool isString = false)
        {
            Type = type;
            IsString = isString;
        }

        /// <summary>
        /// Extracts raw ANSI-like string from array. Prevents generating useless "empty" characters. Ends exactly at 0 value.
        /// </summary>
        public static string ExtractString(byte[] x, int offset, int size)
        {
            // Stops at the first zero byte: 'A','B',0,'C' with size 4 gives "AB". Without a zero,
            // all size bytes are used.
            var foundSize = 0;
            for (var index = offset; index < offset + size; index++)
            {
                if (x[index] == 0)
                {
                    return ExtractStringUnsafe(x, offset, foundSize);
                }
                foundSize++;
            }

            return ExtractStringUnsafe(x, offset, foundSize);
        }

        /// <summary>
        /// Extracts raw ANSI-like string from array. Can generate "empty" characters. Might crash, if our array is shorter than that string.
        /// </summary>
        public static unsafe string ExtractStringUnsafe(byte[] x, int offset, int size)
        {
            // Pinning keeps the array in place while the pointer is used; size bytes are taken as
            // they are, zeros included.
            fixed (byte* asciiBytes = x)
            {
                return new string((sbyte*) asciiBytes, offset, size);
            }
        }

        public override string ToString()
        {
            // base.ToString() is object's, so the result is the name followed by the runtime type
            // name, separated by tabs.
            return "\t" + Name + "\t" + base.ToString() + "\t";
        }
    }
}
