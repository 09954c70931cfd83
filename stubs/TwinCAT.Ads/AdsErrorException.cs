// Stands in for the ADS error exception of Beckhoff's TwinCAT.Ads.dll: a request the router or the PLC refused,
// with the ADS error code.
using System;

namespace TwinCAT.Ads
{
    public class AdsErrorException : Exception
    {
        public const int TargetMachineNotFound = 0x7;
        public const int ServiceNotSupported = 0x701;
        public const int InvalidIndexGroup = 0x702;
        public const int InvalidIndexOffset = 0x703;
        public const int InvalidSize = 0x705;
        public const int SymbolNotFound = 0x710;

        public int ErrorCode { get; }

        public AdsErrorException(string message, int errorCode) : base(string.Format("{0} (ADS error 0x{1:X})", message, errorCode))
        {
            ErrorCode = errorCode;
        }
    }
}
