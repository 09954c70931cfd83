/*
 * Keeps a running total that only grows: Update adds values above default(T), so 0 and negatives
 * are ignored, and + is resolved at runtime through dynamic.
 */
using System;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Mic.Generics
{
    public class AddDelta<T> where T : struct, IComparable<T>
    {
        public T Value { get; private set; }

        public void Update(T value)
        {
            if (Comparer<T>.Default.Compare(value, default(T)) > 0)
            {
                Value = (T)((dynamic)Value + (dynamic)value);
            }
        }
    }
}
