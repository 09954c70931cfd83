/*
 * Converts an int, or any value Convert.ToInt32 accepts, into a nullable enum T, returning null
 * instead of throwing when the conversion fails, such as when T is not an enum.
 */
using System;

namespace Fenvovan.LORRERIX.Mic.Dto
{
    public static class EnumHelpers
    {
        public static T? SafeCast<T>(int value) where T : struct, IConvertible
        {
            try
            {
                return (T)Enum.ToObject(typeof(T), value);
            }
            catch
            {
                return null;
            }
        }

        public static T? SafeCast<T>(object value) where T : struct, IConvertible
        {
            try
            {
                return (T)Enum.ToObject(typeof(T), Convert.ToInt32(value));
            }
            catch
            {
                return null;
            }
        }
    }
}
