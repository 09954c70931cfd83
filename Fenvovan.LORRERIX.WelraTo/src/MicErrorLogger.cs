/*
 * Adapts an IErrorLogger to the interface the Mic services expect, and logs every message at Error
 * level. Instances are created only through FromErrorLogger.
 */
using Fenvovan.LORRERIX.DataAcquiring;
using System;

namespace Fenvovan.LORRERIX.WelraTo {
	public class MicErrorLogger : Mic.Services.IMicErrorLogger {
		IErrorLogger MainLogger;
		private MicErrorLogger(IErrorLogger mainLogger) {
			MainLogger = mainLogger;
		}

		public static MicErrorLogger FromErrorLogger(IErrorLogger errorLogger) {
			return new MicErrorLogger(errorLogger);
		}

		public void Log(string message) {
			MainLogger.Log(message, ErrorLevel.Error);
		}

		public void Log(string message, Exception ex) {
			MainLogger.Log(message, ex, ErrorLevel.Error);
		}
	}
}
