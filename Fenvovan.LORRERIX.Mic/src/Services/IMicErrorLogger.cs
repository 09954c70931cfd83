/*
 * Error logging contract with two overloads, one with a message only and one with an exception as
 * well.
 */
using System;
namespace Fenvovan.LORRERIX.Mic.Services
{
    public interface IMicErrorLogger
    {
        void Log(string message);

        void Log(string message, Exception ex);
    }
}
