/*
 * Builds connector sets from counter settings, either from a list or from the files of a folder.
 * For each set it loads an ADS connector, a FenvovanConnector over that connector's reverse index,
 * and a function that reads machine assembly info. It then keeps the set whose FenvovanConnector
 * ranks first under VersionComparer. Loading catches its own exceptions, so one bad settings entry
 * doesn't stop the others from being tried. The assembly-info function opens its own connector on
 * a few startup symbols, separate from the main connector.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Config;
using Fenvovan.LORRERIX.DataAcquiring.Counters;
using Fenvovan.LORRERIX.DataAcquiring.Counters.CustomImplementation;
using Fenvovan.LORRERIX.DataAcquiring.Monitoring;
using TwinCAT.Ads;

namespace Fenvovan.LORRERIX.DataAcquiring
{
	public static class FenvovanConnectorHelper
	{
		public static Tuple<IAdsConnector, IFenvovanConnector, Func<List<MachineAssemblyInfo>>> GetBestConnectorPair(ProgramSettings programSettings, List<Settings> settings, ProcDataDescriptor procDataDescriptor, IAlarm[] alarms, IErrorLogger errorLogger, Dictionary<ProcessWithModeNumber, string> processNames)
		{
			var all = settings.Select(x =>
						LoadConnectorSafe(x, programSettings, procDataDescriptor, alarms, errorLogger, processNames)).ToList();
			// Null entries are dropped, then the candidates are sorted by their FenvovanConnector
			// in descending comparer order, and the first one is taken.
			var best = all.Where(x => x != null).OrderByDescending(x => x.Item2, new VersionComparer()).First();
			// Only the top-ranked candidate is checked; if its load failed, the Item4 values of
			// every candidate are thrown together.
			if (best == null || best.Item4 != null)
			{
				throw new AggregateException(all.Select(x => x.Item4).ToList());
			}
			return new Tuple<IAdsConnector, IFenvovanConnector, Func<List<MachineAssemblyInfo>>>(best.Item1, best.Item2, best.Item3);
		}
		public static Tuple<IAdsConnector, IFenvovanConnector, Func<List<MachineAssemblyInfo>>> GetBestConnectorPair(ProgramSettings programSettings, string counterFolder,
			ProcDataDescriptor procDataDescriptor, IAlarm[] alarms, IErrorLogger errorLogger, Dictionary<ProcessWithModeNumber, string> processNames)
		{
			// Deserialization runs outside LoadConnectorSafe, so a file that Settings.Deserialize
			// cannot read throws out of this method rather than being skipped.
			var all = new DirectoryInfo(counterFolder).GetFiles().Select(x => x.FullName).Select(x => Settings.Deserialize(x)).ToList()
						.Select(x => LoadConnectorSafe(x, programSettings, procDataDescriptor, alarms, errorLogger, processNames)).ToList();
			var best = all.Where(x => x != null).OrderByDescending(x => x.Item2, new VersionComparer()).First();
			if (best == null || best.Item4 != null)
			{
				throw new AggregateException(all.Select(x => x.Item4).ToList());
			}
			return new Tuple<IAdsConnector, IFenvovanConnector, Func<List<MachineAssemblyInfo>>>(best.Item1, best.Item2, best.Item3);
		}

		public static IFenvovanConnector GetBestConnector(IAdsConnector connector, string countersFolder, Dictionary<ProcessWithModeNumber, string> processNames)
		{
			var all = new DirectoryInfo(countersFolder).GetFiles().Select(x => x.FullName).Select(x => LoadConnectorSafe(connector, x, processNames)).ToList();
			return all.Where(x => x != null).OrderByDescending(x => x, new VersionComparer()).First();
		}

		/// <summary>
		/// Any exception while building the connector gives null, which GetBestConnector then
		/// filters out before ranking.
		/// </summary>
		public static IFenvovanConnector LoadConnectorSafe(IAdsConnector connector, string countersFilename, Dictionary<ProcessWithModeNumber, string> processNames)
		{
			try
			{
				return new FenvovanConnector(connector.PdcRead.ReverseIndex, x => new XmlCounters(countersFilename, x), processNames, ErrorClass.Warning);
			}
			catch
			{
				return null;
			}
		}
		/// <summary>
		/// Succeeds with the three parts and a null Item4, or fails with three nulls and the caught
		/// exception; callers tell the two cases apart by Item4.
		/// </summary>
		public static Tuple<IAdsConnector, IFenvovanConnector, Func<List<MachineAssemblyInfo>>, Exception> LoadConnectorSafe(Settings settings, ProgramSettings programSettings, ProcDataDescriptor procDataDescriptor, IAlarm[] alarms, IErrorLogger errorLogger, Dictionary<ProcessWithModeNumber, string> processNames)
		{
			// Messages from the main ADS connector are all logged at Error level.
			Action<string> log = (x => errorLogger.Log(x, ErrorLevel.Error));

			try
			{
				// These symbols feed only the assembly-info connector; the two setup-transfer
				// flags are marked Optional.
				Symbols additionalStartupSymbols = new Symbols
				{
					(XmlSymbol)".sAdr2Com.asLifterAssembly",
					new XmlSymbol { Name = ".sHmi2Com.sMacSetup.sMachineParameters.bSetupTransferDone", Optional = true },
					new XmlSymbol { Name = ".sHmi2Com.sMacSetup.bSetupTransferDone", Optional = true },
				};

				// Built before the main connector, so if it throws, no main connector is created
				// and the exception ends up in Item4.
				Func<List<MachineAssemblyInfo>> getAvailableProcessesFunc = GetAvailableProcessesFunc(settings, programSettings, procDataDescriptor, additionalStartupSymbols, processNames, errorLogger);
				IAdsConnector adsConnector = AdsConnectorFactory.GetConnector(programSettings, settings.Symbols, procDataDescriptor, alarms, log);
				FenvovanConnector fenvovanConnector = new FenvovanConnector(adsConnector.PdcRead.ReverseIndex, x => new XmlCounters(settings, x), processNames, ErrorClass.Warning);

				return new Tuple<IAdsConnector, IFenvovanConnector, Func<List<MachineAssemblyInfo>>, Exception>(adsConnector, fenvovanConnector, getAvailableProcessesFunc, null);
			}
			catch (Exception ex)
			{
				return new Tuple<IAdsConnector, IFenvovanConnector, Func<List<MachineAssemblyInfo>>, Exception>(null, null, null, ex);
			}
		}


		public static Func<List<MachineAssemblyInfo>> GetAvailableProcessesFunc(Settings settings, ProgramSettings programSettings, ProcDataDescriptor desc, Symbols additionalStartupSymbols, Dictionary<ProcessWithModeNumber, string> processNames, IErrorLogger errorLogger)
		{
			// This connector gets no alarms, and its log delegate drops every message.
			var con = AdsConnectorFactory.GetConnector(programSettings, additionalStartupSymbols, desc, new IAlarm[] { }, _ => { });
			ActiveProcessesCounter actProc = new ActiveProcessesCounter(con.PdcRead.ReverseIndex, processNames);
			// Each call reads one fresh step, so the list reflects the machine at call time rather
			// than at creation.
			return () =>
			{
				List<MachineAssemblyInfo> activeProcesses = null;
				con.EvaluateStep(x =>
				{
					//dummy
					var dummyStep = new BdeCollectorStep(TimeSpan.Zero, new MachineState(x.BinaryData), null, null);
					activeProcesses = actProc.GetNextValue(null, dummyStep, null) as List<MachineAssemblyInfo>;
				});
				// An empty list is still returned, with only a warning logged.
				if (activeProcesses.Count == 0)
				{
					errorLogger.Log("Machine assembly info could not be read - is HMI loaded?", ErrorLevel.Warn);
				}
				else
				{
					errorLogger.Log("Machine assembly info loaded.", ErrorLevel.Info);
				}
				return activeProcesses;
			};
		}

		public static void DynamicSymbols(Settings settings, ProgramSettings programSettings, Dictionary<ProcessWithModeNumber, string> processNames, IErrorLogger errorLogger)
		{
			Symbols additionalStartupSymbols = new Symbols
			{
				(XmlSymbol)".sAdr2Com",
			};

			var availableProcesses = GetAvailableProcessesFunc(settings, programSettings, null, additionalStartupSymbols, processNames, errorLogger);
			// Each assembly entry's text replaces "@"; for example, an entry rendering as "3"
			// gives ".asAdr2Proc[3].abActivate".
			var availableSymbols = availableProcesses().Select(x => (".asAdr2Proc[@].abActivate".Replace("@", x.ToString()))).ToList();
		}
	}
}
