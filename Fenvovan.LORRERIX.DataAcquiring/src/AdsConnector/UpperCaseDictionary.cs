/*
 * Upper-cases the key before each lookup, so an entry is found only if its key was stored in upper
 * case; adding entries goes through the base Dictionary with keys unchanged. A missing key throws
 * a plain Exception that names the key.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    [Serializable()]
    public class UpperCaseDictionary<T, U> : Dictionary<string, U>
    {
        /// <summary>
        /// Declared new, so code holding this object as a Dictionary gets the base, case-sensitive
        /// lookup; this indexer has no setter.
        /// </summary>
        public new U this[string key]
        {
            get
            {
                U value = default(U);

                if (!base.TryGetValue(key.ToUpper(), out value))
                {
                    throw new Exception("Key [" + key + "] does not exist.");
                }

                return value;
            }
        }

        public new bool ContainsKey(string key)
        {
            var upperKey = key.ToUpper();
            return base.ContainsKey(upperKey);
        }
        public UpperCaseDictionary() : base()
        {
        }

        public UpperCaseDictionary(Dictionary<string, U> dict) : base(dict)
        {
        }

        protected UpperCaseDictionary(SerializationInfo serializationInfo,
 StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }
    }
}
