/*
 * Maps PLC type descriptions to CLR types through two lookup tables. Most keys are a type name
 * followed by its bit width. GetType(DataType) builds a key from name plus total bit size for
 * scalars. For arrays it builds the key from name plus bits per element, after first handling
 * STRING(n) and decorated types. GetType(FenvovanType) uses the bare name. It maps a single-level
 * pointer to int before any lookup.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector.GlobalControl
{
    public class TypeDecompiler
    {
        /// <summary>
        /// Holds bare names for GetType(FenvovanType) and width-suffixed names for the scalar
        /// branch of GetType(DataType), so both lookups can find, for example, INT as "INT" or
        /// "INT16".
        /// </summary>
        private static readonly Dictionary<string, System.Type> cType =
            new Dictionary<string, System.Type>()
            {
                        { "INT",typeof(short) },
                        { "UINT",typeof(ushort) },
                        { "WORD",typeof(ushort) },
                        { "INT16",typeof(short) },
                        { "DWORD",typeof(uint) },
                        { "UDINT",typeof(uint) },
                        { "DINT",typeof(int) },
                        { "REAL",typeof(float) },
                        { "LREAL",typeof(double)},
                        { "BOOL",typeof(bool)},
                        { "TIME", typeof(uint)},
                        { "BYTE", typeof(byte)},
                        { "BOOL8", typeof(bool)},
                        { "DINT32", typeof(int)},
                        { "BYTE8", typeof(byte)},
                        { "WORD16",typeof(short) },
                        { "LREAL64",typeof(double)},
                        { "UINT16",typeof(ushort) },
                        { "DWORD32",typeof(uint) },
                        { "UDINT32",typeof(uint) },
                        { "REAL32",typeof(float) },
                        { "TIME32", typeof(uint)},
                        { "USINT8",typeof(byte) },

            };
        /// <summary>
        /// Keyed by element name plus bits per element; the value is the element type, not an array
        /// type, and BOOL8 maps to byte here rather than bool.
        /// </summary>
        public static Dictionary<string, System.Type> cArrayType =
        new Dictionary<string, System.Type>()
            {
                        { "USINT8",typeof(byte) },
                        { "INT16",typeof(short) },
                        { "REAL32",typeof(float)},
                        { "BOOL8",typeof(byte)},
                        { "BYTE8",typeof(byte) },
                        { "LREAL64",typeof(double)},
                        { "DINT32",typeof(int)},
                        { "WORD16",typeof(short) }
            };

        public static System.Type GetType(DataType type)
        {
            
            if (type.ArrayInfo == null) {
                // Example: a DINT with BitSize 32 gives "DINT32", which maps to int; a width not
                // listed for that name ends in the exception below.
                var cTypeString = type.Type.Type + (type.BitSize);
                if (cType.TryGetValue(cTypeString, out var result))
                {
                    return result;
                }
                throw new Exception($"Cannot decompile type [{cTypeString}] from .tpy file.");
            }
            else
            {
                // The pattern is unanchored, so any type text containing e.g. "STRING(80)"
                // matches.
                if (Regex.IsMatch(type.Type.Type, @"STRING\(\d+\)"))
                {
                    return typeof(string);
                }

                if (type.Type.Decoration != null)
                {
                    return typeof(object);
                }

                // Example: a REAL array of 10 elements with BitSize 320 gives 320 / 10 = 32, key
                // "REAL32", element type float. Integer division truncates, and an Elements value
                // of 0 throws DivideByZeroException.
                var cArrayTypeString = type.Type.Type + (type.BitSize / type.ArrayInfo.Elements);
                if (cArrayType.ContainsKey(cArrayTypeString))
                {
                    return cArrayType[type.Type.Type + (type.BitSize / type.ArrayInfo.Elements)];
                }
                else
                {
                    throw new Exception("Unknown ADS type [" + cArrayTypeString + "]");
                }
            }
        }

        public static System.Type GetType(FenvovanType type)
        {
            if (Regex.IsMatch(type.Type, @"STRING\(\d+\)"))
            {
                return typeof(string);
            }

            // Only a pointer level of exactly 1 maps to int; other nonzero levels fall through to
            // the checks below.
            if (type.Pointer == 1)
            {
                return typeof(int);
            }

            if (type.Decoration != null)
            {
                throw new NotSupportedException($"Decorated type [{type.Type}] is not supported.");
            }

            // The indexer throws KeyNotFoundException for a name not in the table.
            return cType[type.Type];
        }
    }
}
