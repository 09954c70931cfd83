/*
 * Exception carrying a Windows Installer response code; Core fills its message with the install
 * log text.
 */
using System;

namespace Fenvovan.LORRERIX.Updater
{
    public class MsiException : Exception
    {
        public readonly NativeMethods.MsiExecResponses Code;

        public MsiException(NativeMethods.MsiExecResponses code, string message) : base(message)
        {
            this.Code = code;
        }
    }
}
