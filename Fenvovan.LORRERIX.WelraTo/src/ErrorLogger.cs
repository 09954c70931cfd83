/*
 * Sends each error message to one or more sinks: a text file that rotates by size, the Windows
 * event log filtered by a minimum level, and a message queue stream that also echoes to a local
 * logger. ComposedErrorLogger fans one call out to a list of these loggers and isolates their
 * failures. Each logger offers a short overload without an exception that forwards to the full
 * overload with a null exception.
 */
using Fenvovan.LORRERIX.DataAcquiring;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvovan.LORRERIX.WelraTo {
	public class ComposedErrorLogger : IErrorLogger {
		public List<IErrorLogger> Loggers { get; }

		/// <summary>
		/// Copies the sequence once, so later changes to the source collection do not change which
		/// loggers receive messages.
		/// </summary>
		public ComposedErrorLogger(IEnumerable<IErrorLogger> loggers) {
			Loggers = loggers.ToList();
		}

		public void Log(string message, ErrorLevel errorLevel = ErrorLevel.Error) {
			Loggers.ForEach(x => SafeLog(x, message, null, errorLevel));
		}

		public void Log(string message, Exception ex, ErrorLevel errorLevel = ErrorLevel.Error) {
			Loggers.ForEach(x => SafeLog(x, message, ex, errorLevel));
		}

		/// <summary>
		/// Swallows every exception from one logger, so a failing sink does not stop the remaining
		/// loggers in the list from being called.
		/// </summary>
		public void SafeLog(IErrorLogger logger, string message, Exception ex, ErrorLevel errorLevel) {
			try {
				logger.Log(message, ex, errorLevel);
			} catch {
				// we shouldn't ever get exception from any logger,
				// but lets test it to be sure
			}
		}
	}

	public class FileLogger : IErrorLogger {
		public readonly int MaxFileSize;
		public readonly int Files = 2;
		private readonly object _sync = new object();

		public string FileName { get; }
		public long FileSize { get; private set; }

		/// <summary>
		/// A maxFileSize of zero or less turns rotation off and lets the file grow without limit.
		/// </summary>
		public FileLogger(string filename, int maxFileSize = 0) {
			MaxFileSize = maxFileSize;
			FileName = filename;

			// Writing this line first creates the file if it is missing, so the FileInfo.Length
			// read below finds a file. FileSize is still zero here, so Rotate returns without
			// moving anything.
			Log("Filename used: [" + FileName + "]", ErrorLevel.Info);

			var fileInfo = new System.IO.FileInfo(FileName);
			FileSize = fileInfo.Length;
		}

		/// <summary>
		/// Keeps one older copy only. For example, with MaxFileSize 1000 and FileSize 1000, the
		/// name with ".1" appended is deleted, the current file is renamed to it, and counting
		/// restarts at 0.
		/// </summary>
		public void Rotate() {
			if (MaxFileSize <= 0 || FileSize < MaxFileSize) {
				return;
			}

			var newFile = FileName + ".1";
			try {
				System.IO.File.Delete(newFile);
				System.IO.File.Move(FileName, newFile);
				// Only reached when both file operations succeed. If either fails, FileSize keeps
				// its value and the next Log call tries the rotation again.
				FileSize = 0;
			} catch {
				// jakakoli chyba pri rotaci souboru byvajiciho loggeru => ignorujeme ji
				// lepe zustat na aktualni velikosti, nez nechat i ten zbytek neslogovat
			}
		}

		public void Log(string message, ErrorLevel errorLevel = ErrorLevel.Error) {
			Log(message, null, errorLevel);
		}

		public void Log(string message, Exception ex, ErrorLevel errorLevel = ErrorLevel.Error) {
			// The read loop's thread logs while Init still does; two appends at once fail with a sharing violation.
			lock (_sync) {
				Rotate();
			
				var line = $"[{DateTime.Now}] {errorLevel} {message}";
				// Counts the characters of the header line only. The exception text and line
				// breaks are not added to this count.
				FileSize += line.Length;

				if (ex == null) {
					System.IO.File.AppendAllLines(FileName, new[] { line });
				} else {
					System.IO.File.AppendAllLines(FileName, new[] { line, ex.ToString() });
				}
			}
		}
	}

	public class EventLogger : IErrorLogger {
		readonly System.Diagnostics.EventLog _eventLog;
		readonly ErrorLevel _minErrorLevel;

		public EventLogger(System.Diagnostics.EventLog eventLog, ErrorLevel minErrorLevel = ErrorLevel.Error) {
			_eventLog = eventLog;
			_minErrorLevel = minErrorLevel;
		}

		public void Log(string message, ErrorLevel errorLevel = ErrorLevel.Error) {
			Log(message, null, errorLevel);
		}

		public void Log(string message, Exception ex, ErrorLevel errorLevel = ErrorLevel.Error) {
			// Compares by the enum's numeric order. With the default minimum of Error, Info and
			// Warning calls are dropped.
			if (errorLevel < _minErrorLevel) {
				return;
			}
			if (ex != null) {
				message += Environment.NewLine + ex;
			}

			switch (errorLevel) {
				case ErrorLevel.Warning:
					_eventLog.WriteEntry(message, System.Diagnostics.EventLogEntryType.Warning);
					break;
				case ErrorLevel.Error:
				case ErrorLevel.Fatal:
					_eventLog.WriteEntry(message, System.Diagnostics.EventLogEntryType.Error);
					break;
				default:
					// Info, Debug = Info
					_eventLog.WriteEntry(message, System.Diagnostics.EventLogEntryType.Information);
					break;
			}
		}
	}

	/// <summary>
	/// Writes every entry to the local logger first, then enqueues a timestamped copy on the
	/// "ipc_error" stream.
	/// </summary>
	public class ServiceErrorLogger : IErrorLogger {
		private readonly IErrorLogger _eventLogger;
		private readonly IMessageService _messageService;

		public ServiceErrorLogger(IErrorLogger eventLogger, IMessageService messageService) {
			_eventLogger = eventLogger;
			_messageService = messageService;
		}

		/// <summary>
		/// Builds a tab-separated line from the UTC time in round-trip "o" format, the level, the
		/// machine id and the message.
		/// </summary>
		public string AppendTime(string message, ErrorLevel errorLevel) {
			var date = DateTime.UtcNow.ToString("o");
			return $"[{date}]\t[{errorLevel}]\t[{_messageService.MessageClient.MachineId}]\t{message}";
		}

		public void Log(string message, ErrorLevel errorLevel) {
			Log(message, null, errorLevel);
		}

		public void Log(string message, Exception ex, ErrorLevel errorLevel = ErrorLevel.Error) {
			_eventLogger.Log(message, ex, errorLevel);
			try {
				_messageService.MessageClient.EnqueueMessage(AppendTime(ex == null ? message : message + Environment.NewLine + ex, errorLevel), @"ipc_error");
			} catch (Exception ex2) {
				// Reports the failure only to the local logger, so a broken queue cannot call back
				// into this method again.
				_eventLogger.Log($"Can not send content of previous error to MXS ipc_error stream. {ex2}", ErrorLevel.Warning);
			}
		}
	}
}
