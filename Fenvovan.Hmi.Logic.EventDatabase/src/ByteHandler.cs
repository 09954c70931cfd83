using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
    /// <summary>
    /// Handles conversion operations between objects (e.g. strings, structs) and byte arrays
    /// </summary>
    internal class ByteHandler
    {
        /// <summary>
        /// Converts an object to a byte array
        /// </summary>
        /// <param name="str">The object to convert. Any type, e.g. strings, structs</param>
        /// <returns>The resulting byte array. empty array if unable to convert.</returns>
        internal static byte[] GetBytes(object str)
        {
            // Null gives an empty array. A byte[] is returned as the same instance, not a copy, so
            // later changes to it show through.
            if (str == null)
            {
                return new byte[0];
            }

            if (str.GetType() == typeof(byte[]))
            {
                return (byte[]) str;
            }

            // Types with layout information are copied out as their unmanaged image. Types without
            // one, such as string, make marshaling throw and drop into the per-type conversions in
            // the catch block.
            IntPtr ptr = IntPtr.Zero;
            byte[] arr = null;
            try
            {
                int size = Marshal.SizeOf(str);
                arr = new byte[size];
                ptr = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(str, ptr, false);
                Marshal.Copy(ptr, arr, 0, size);
            }
            catch
            {
                // Strings and char arrays use ASCII, so any character above 127 becomes '?'.
                // Primitives use BitConverter in machine byte order, e.g. int 1 gives 01-00-00-00
                // on a little-endian machine.
                if (str.GetType() == typeof(string))
                {
                    return Encoding.ASCII.GetBytes((string) str);
                }

                if (str.GetType() == typeof(char[]))
                {
                    return Encoding.ASCII.GetBytes((char[]) str);
                }

                if (str.GetType() == typeof(bool))
                {
                    return BitConverter.GetBytes((bool) str);
                }

                if (str.GetType() == typeof(char))
                {
                    return BitConverter.GetBytes((char) str);
                }

                if (str.GetType() == typeof(double))
                {
                    return BitConverter.GetBytes((double) str);
                }

                if (str.GetType() == typeof(float))
                {
                    return BitConverter.GetBytes((float) str);
                }

                if (str.GetType() == typeof(int))
                {
                    return BitConverter.GetBytes((int) str);
                }

                if (str.GetType() == typeof(long))
                {
                    return BitConverter.GetBytes((long) str);
                }

                if (str.GetType() == typeof(short))
                {
                    return BitConverter.GetBytes((short) str);
                }

                if (str.GetType() == typeof(uint))
                {
                    return BitConverter.GetBytes((uint) str);
                }

                if (str.GetType() == typeof(ulong))
                {
                    return BitConverter.GetBytes((ulong) str);
                }

                if (str.GetType() == typeof(ushort))
                {
                    return BitConverter.GetBytes((ushort) str);
                }
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }

            // For a type not listed in the catch block, arr is still null if SizeOf threw, which
            // gives an empty array. If a later marshaling step threw, arr holds size zero bytes.
            if (arr == null)
            {
                return new byte[0];
            }

            return arr;
        }

        /// <summary>
        /// Converts a byte array to any type
        /// </summary>
        /// <typeparam name="T">The type of the object to convert</typeparam>
        /// <param name="arr">The byte array to convert</param>
        /// <param name="idx">Starting point (byte index)</param>
        /// <param name="cnt">Command length (how many bytes), use 0 if whole array must be processed</param>
        /// <returns>The resulting object.</returns>
        internal static T FromBytes<T>(byte[] arr, int idx = 0, int cnt = 0)
        {
            T str;
            str = default(T);

            // A cnt of 0 means arr.Length whatever idx is, so a non-zero idx needs an explicit
            // cnt. arr must not be null.
            if (cnt == 0)
            {
                cnt = arr.Length;
            }

            IntPtr ptr = IntPtr.Zero;
            try
            {
                ptr = Marshal.AllocHGlobal(cnt);
                Marshal.Copy(arr, idx, ptr, cnt);
                str = (T) Marshal.PtrToStructure(ptr, typeof(T));
            }
            catch
            {
                // When T cannot be marshaled from the bytes, the result is their hyphenated hex
                // text converted to T, e.g. {0x01, 0x0A} gives "01-0A".
                str = (T) Convert.ChangeType(BitConverter.ToString(arr, idx, cnt), typeof(T));
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }

            return str;
        }

        /// <summary>
        /// Returns the size of any object
        /// </summary>
        /// <param name="str">The object to get size from</param>
        /// <returns>The size (in bytes) of the object</returns>
        internal static int SizeOf(object str)
        {
            if (str == null)
            {
                return 0;
            }

            // Everything else goes through Marshal.SizeOf, which throws for a string, whereas
            // GetBytes falls back to ASCII.
            if (str.GetType() == typeof(byte[]))
            {
                return ((byte[]) str).Length;
            }

            return Marshal.SizeOf(str);
        }
    }
}
