/*
 * An immutable record of one reported error with an id, a class, a character count, two numeric
 * values, a message and a CNC flag, plus an all-zero empty instance.
 */
using System;
using TwinCAT.Ads;

namespace  Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public struct Error
    {
        public readonly int Id;
        public readonly short Class;
        public readonly int CharCount;
        public readonly double First;
        public readonly double Second;
        public readonly string MsgString;
        public readonly bool IsCnc;
        public Error(int id, short eClass, int charCount, double first, double second, string msgString, bool isCnc)
        {
            Id = id;
            Class = eClass;
            CharCount = charCount;
            First = first;
            Second = second;
            // A null message becomes string.Empty here; EmptyError skips this constructor, so its
            // MsgString stays null.
            MsgString = msgString ?? string.Empty;
            IsCnc = isCnc;
        }
        public static Error EmptyError()
        {
            return default(Error);
        }
        public static bool operator ==(Error x,
        Error y)
        {
            // Only Class, Id and CharCount take part; First, Second, MsgString and IsCnc are
            // ignored.
            return x.Class == y.Class && x.Id == y.Id && x.CharCount == y.CharCount;
        }
        public static bool operator !=(Error x,
        Error y)
        {
            return !(x == y);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // ValueType.Equals compares every field, the message and both doubles included.
            return base.Equals(obj);
        }
    }
}
