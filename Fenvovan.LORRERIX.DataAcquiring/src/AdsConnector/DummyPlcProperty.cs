using System;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public class DummyPlcProperty : PlcProperty
    {
        private readonly object result;
        public readonly string SearchedName;

        private readonly byte[] _empty = new byte[16];

        /// <summary>
        /// Creates dummy <see cref="PlcProperty"/>, which ignores the data input and returns default value, depending on <paramref name="type"/>.
        /// </summary>
        /// <param name="type">Data type of the "variable."</param>
        /// <param name="searchedName">Name of the "variable". Only used for informational purposes.</param>
        /// <param name="dynamic"><see cref="PlcProperty.IsString"/></param>
        public DummyPlcProperty(Type type, string searchedName = null, bool dynamic = false) : base(type, dynamic)
        {
            SearchedName = searchedName;
            if (IsString)
            {
                result = string.Empty;
                return;
            }

            if (Type == typeof(float))
            {
                result = 0f;
                return;
            }

            if (Type == typeof(double))
            {
                result = 0d;
                return;
            }

            if (Type == typeof(bool))
            {
                result = false;
                return;
            }

            if (Type == typeof(int))
            {
                result = 0;
                return;
            }

            if (Type == typeof(short))
            {
                result = (short) 0;
                return;
            }

            // Types other than float, double, bool, int and short fail here at construction, not
            // later when the value is read.
            throw new Exception($"Variable [{searchedName}] has unknown type [{type}]");
        }

        /// <summary>
        /// Creates dummy <see cref="PlcProperty"/>, which ignores the data input and returns default value, depending on <paramref name="type"/>.
        /// <param name="type">Data type of the "variable."</param>
        /// <param name="searchedName">Name of the "variable". Only used for informational purposes.</param>
        /// <param name="isString"><see cref="PlcProperty.IsString"/></param>
        /// </summary>
        public DummyPlcProperty(string type, string searchedName = null, bool isString = false)
            : this(_typeDict[type], searchedName, isString)
        {
        }

        /// <summary>
        /// data is never read, so an empty or null array gives the same result.
        /// </summary>
        public override object GetValue(byte[] data)
        {
            return result;
        }

        /// <summary>
        /// Keys are matched exactly and are case-sensitive. A name not listed makes the string
        /// constructor throw KeyNotFoundException. "single" and "float" both map to float.
        /// </summary>
        private static Dictionary<string, Type> _typeDict = new Dictionary<string, Type>
            {{"single", typeof(float)}, {"float", typeof(float)}, {"bool", typeof(bool)}, {"string", typeof(string)}, {"int", typeof(int)}, {"double", typeof(double)}
        };
    }
}
