/*
 * Turns counter settings into live counter objects over PLC variables. After construction, Init
 * must run once. It first resolves the name patterns of the version, error, plasma, oxy, laser and
 * punch groups against plcIndex, with reverseIndex.GetArrayInfo giving the index range that
 * replaces each "@". It then builds PLC, custom, delta and is-zero counters in that order and adds
 * them to the dictionary handed to the constructor, which the caller keeps sharing. Version and
 * DummyPlcVariables come last, from a VersionExtractor over the finished dictionary, and
 * ListLiveVariables later collects the distinct real PLC properties all of these read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector.CounterTypes;
using Fenvovan.LORRERIX.DataAcquiring.Counters;
using Fenvovan.LORRERIX.DataAcquiring.Counters.CustomImplementation;

// ReSharper disable InconsistentNaming

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
    public class XmlCounters : ICounterSuite, IVersion
    {
        /// <summary>
        /// Settings from the file or the caller; Init and CounterSetPlcVariables read this field,
        /// while the Load methods receive it as a parameter.
        /// </summary>
        private Settings _settings;
        /// <summary>
        /// The caller's dictionary, not a copy: Init adds every built counter to it keyed by name,
        /// and Delta and IsZero settings look their source counters up in it.
        /// </summary>
        private Dictionary<string, BaseCounter> counters;

        /// <summary>
        /// These group properties stay null until Init runs; Init then sets each one, using an
        /// Empty or zero-length value where the settings leave a group out.
        /// </summary>
        public PlcVersion PlcVersion { get; private set; }
        public Errors Errors { get; private set; }
        public Plasma Plasma { get; private set; }
        public Oxy Oxy { get; private set; }
        public Laser Laser { get; private set; }
        public Punch Punch { get; private set; }

        /// <summary>
        /// Filled by VersionExtractor at the very end of Init.
        /// </summary>
        public short[] Version { get; private set; }

        public List<PlcVariable> DummyPlcVariables { get; private set; }

        /// <summary>
        /// Settings are deserialized here, but nothing is resolved against the PLC until Init.
        /// </summary>
        public XmlCounters(string fileName, Dictionary<string, BaseCounter> counters)
        {
            _settings = Settings.Deserialize(fileName);
            this.counters = counters;
        }

        public XmlCounters(Settings settings, Dictionary<string, BaseCounter> counters)
        {
            _settings = settings;
            this.counters = counters;
        }

        /// <summary>
        /// Maps the type names allowed in PLC counter settings to CLR types; the default comparer
        /// makes lookups case-sensitive, so "Int" is not found and Init throws.
        /// </summary>
        static Dictionary<string, Type> Types = new Dictionary<string, Type>()
        {
            {"double", typeof(double)},
            {"float", typeof(float)},
            {"string", typeof(string)},
            {"int", typeof(int)},
            {"bool", typeof(bool)}
        };

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a name already present, so names must be
        /// unique across all four counter kinds and any entries the dictionary held before Init.
        /// </summary>
        private void AddCounter(BaseCounter c)
        {
            counters.Add(c.Name, c);
        }

        private void LoadPlcVersionVariables(UpperCaseDictionary<string, PlcProperty> plcIndex,
            PlcProperty[] reverseIndex, Settings settings)
        {
            // With no version pattern, PlcVersion still gets an empty part array, so later
            // enumeration works.
            if (string.IsNullOrWhiteSpace(settings.PlcVersionSettings))
            {
                PlcVersion = new PlcVersion(0, new PlcProperty[0]);
                return;
            }

            var PlcVersionQuery = settings.PlcVersionSettings;

            // GetArrayInfo gives the index range for the pattern; its Length sets how many parts
            // are read.
            var pvInfo = reverseIndex.GetArrayInfo(PlcVersionQuery);
            // Each "@" becomes a format slot for the element index. Example: pattern V[@] with
            // Start 1 and Length 3 resolves V[1], V[2] and V[3].
            var varPlcVersion = PlcVersionQuery.Replace("@", "{0}");
            var PlcVersionParts = new PlcProperty[pvInfo.Length];

            for (int i = 0; i < pvInfo.Length; i++)
            {
                // Adding Start shifts the zero-based loop counter onto the index range reported
                // for the pattern.
                PlcVersionParts[i] = plcIndex[string.Format(varPlcVersion, i + pvInfo.Start)];
            }

            PlcVersion = new PlcVersion(PlcVersionParts.Length, PlcVersionParts);
        }

        /// <summary>
        /// Fills nine parallel arrays, one slot per error index. It takes real PLC properties where
        /// the settings name them and DummyPlcProperty placeholders where they do not, so every
        /// array has the length of the Id pattern's range.
        /// </summary>
        private void LoadErrorPlcVariables(UpperCaseDictionary<string, PlcProperty> plcIndex,
            PlcProperty[] reverseIndex, Settings settings)
        {
            var errorId = settings.ErrorSettings.Id;
            // A missing or blank Id gives a zero-length range, so the loop never runs and Errors
            // holds nine empty arrays.
            var errInfo = !string.IsNullOrWhiteSpace(errorId)
                ? reverseIndex.GetArrayInfo(errorId)
                : new ArrayInfo(0, 0);

            var errorClasses = new PlcProperty[errInfo.Length];
            var errorIds = new PlcProperty[errInfo.Length];
            var errorCharCounts = new PlcProperty[errInfo.Length];
            var errorFirsts = new PlcProperty[errInfo.Length];
            var errorSeconds = new PlcProperty[errInfo.Length];
            var errorStrings = new PlcProperty[errInfo.Length];
            var errorValids = new PlcProperty[errInfo.Length];
            var errorFlags = new PlcProperty[errInfo.Length];
            var errorLevels = new PlcProperty[errInfo.Length];

            // The ?. lets optional patterns come through as null, and the loop tests these nulls
            // to choose placeholders. Id, First, Second and MsgString are formatted
            // unconditionally, so they must be set whenever the range is non-empty.
            var varId = settings.ErrorSettings.Id?.Replace("@", "{0}");
            var varErrorClass = settings.ErrorSettings.Class?.Replace("@", "{0}");
            var varCharcounter = settings.ErrorSettings.CharCount?.Replace("@", "{0}");
            var varFirst = settings.ErrorSettings.First?.Replace("@", "{0}");
            var varSecond = settings.ErrorSettings.Second?.Replace("@", "{0}");
            var varMessageString = settings.ErrorSettings.MsgString?.Replace("@", "{0}");
            var varValid = settings.ErrorSettings.Valid?.Replace("@", "{0}");
            var varFlags = settings.ErrorSettings.Flags?.Replace("@", "{0}");
            var varLevel = settings.ErrorSettings.Level?.Replace("@", "{0}");

            for (int i = 0; i < errInfo.Length; i++)
            {
                errorIds[i] = plcIndex[string.Format(varId, i + errInfo.Start)];

                // Valid, Flags and Level go together: a Valid pattern makes Flags and Level
                // required as well, and without it all three become placeholders.
                if (varValid != null)
                {
                    var valid = string.Format(varValid, i + errInfo.Start);
                    var flags = string.Format(varFlags, i + errInfo.Start);
                    var level = string.Format(varLevel, i + errInfo.Start);
                    errorValids[i] = plcIndex[valid];
                    errorFlags[i] = plcIndex[flags];
                    errorLevels[i] = plcIndex[level];
                }
                else
                {
                    errorValids[i] = new DummyPlcProperty(typeof(bool));
                    errorFlags[i] = new DummyPlcProperty(typeof(short));
                    errorLevels[i] = new DummyPlcProperty(typeof(short));
                }
                // Class is tested with IsNullOrEmpty, so an empty pattern also yields a short
                // placeholder.
                if (!string.IsNullOrEmpty(varErrorClass))
                {
                    errorClasses[i] = plcIndex[string.Format(varErrorClass, i + errInfo.Start)];
                }
                else
                {
                    errorClasses[i] = new DummyPlcProperty(typeof(short));
                }
                // A CharCount pattern whose formatted name is absent from plcIndex still gets a
                // placeholder carrying that name, unlike a missing pattern, which gives an unnamed
                // one.
                if (varCharcounter != null)
                {
                    var charCount = string.Format(varCharcounter, i + errInfo.Start);
                    if (plcIndex.ContainsKey(charCount))
                    {
                        errorCharCounts[i] = plcIndex[charCount];
                    }
                    else
                    {
                        errorCharCounts[i] = new DummyPlcProperty(typeof(int), charCount);
                    }
                }
                else
                {
                    errorCharCounts[i] = new DummyPlcProperty(typeof(int));
                }

                var first = string.Format(varFirst, i + errInfo.Start);
                var second = string.Format(varSecond, i + errInfo.Start);
                var messageString = string.Format(varMessageString, i + errInfo.Start);

                // Only the First name is checked: if it exists, Second and MsgString are expected
                // to exist for the same index; if not, all three become named placeholders, with
                // the message one flagged dynamic.
                if (plcIndex.ContainsKey(first))
                {
                    errorFirsts[i] = plcIndex[first];
                    errorSeconds[i] = plcIndex[second];
                    errorStrings[i] = plcIndex[messageString];
                }
                else
                {
                    errorFirsts[i] = new DummyPlcProperty(typeof(double), first);
                    errorSeconds[i] = new DummyPlcProperty(typeof(double), second);
                    errorStrings[i] = new DummyPlcProperty(typeof(string), messageString, dynamic: true);
                }
            }

            // The count passed equals the size of every array built above.
            Errors = new Errors(errInfo.Length, errorClasses, errorIds, errorCharCounts, errorFirsts, errorSeconds,
                errorStrings, errorValids, errorFlags, errorLevels);
        }

        /// <summary>
        /// The number of plasma entries follows the Start pattern's range; MainRelay and
        /// AnalogCurrent are optional patterns.
        /// </summary>
        private void LoadPlasmaPlcVariables(UpperCaseDictionary<string, PlcProperty> plcIndex,
            PlcProperty[] reverseIndex, Settings settings)
        {
            // A missing section and a blank Start give the same Empty value.
            if (settings.PlasmaSettings == null)
            {
                Plasma = Plasma.Empty;
                return;
            }
            if (string.IsNullOrWhiteSpace(settings.PlasmaSettings.Start))
            {
                Plasma = Plasma.Empty;
                return;
            }

            var plasmaStart = settings.PlasmaSettings.Start;
            var pInfo = reverseIndex.GetArrayInfo(plasmaStart);
            var PlasmaStarts = new PlcProperty[pInfo.Length];
            var PlasmaRelays = new PlcProperty[pInfo.Length];
            var PlasmaCurrents = new PlcProperty[pInfo.Length];

            var varPlasmaStart = settings.PlasmaSettings.Start.Replace("@", "{0}");
            var varPlasmaOn = settings.PlasmaSettings.MainRelay?.Replace("@", "{0}");
            var varPlasmaCurrent =
                settings.PlasmaSettings.AnalogCurrent?.Replace("@", "{0}");

            for (int i = 0; i < pInfo.Length; i++)
            {
                PlasmaStarts[i] = plcIndex[string.Format(varPlasmaStart, i + pInfo.Start)];

                // Blank or missing optional patterns fall back to placeholders built from the type
                // name "int", which ListLiveVariables later drops.
                if (!string.IsNullOrWhiteSpace(varPlasmaOn))
                {
                    PlasmaRelays[i] = plcIndex[string.Format(varPlasmaOn, i + pInfo.Start)];
                }
                else
                {
                    PlasmaRelays[i] = new DummyPlcProperty("int");
                }

                if (!string.IsNullOrWhiteSpace(varPlasmaCurrent))
                {
                    PlasmaCurrents[i] = plcIndex[string.Format(varPlasmaCurrent, i + pInfo.Start)];
                }
                else
                {
                    PlasmaCurrents[i] = new DummyPlcProperty("int");
                }
            }

            Plasma = new Plasma(pInfo.Length, PlasmaStarts, PlasmaRelays, PlasmaCurrents);
        }

        /// <summary>
        /// Start supplies both the index range and the relay names; FlameOn is used without a null
        /// check, so it must be set whenever Start is.
        /// </summary>
        private void LoadOxyPlcVariables(UpperCaseDictionary<string, PlcProperty> plcIndex, PlcProperty[] reverseIndex,
            Settings settings)
        {
            if (settings.OxySettings == null)
            {
                Oxy = Oxy.Empty;
                return;
            }
            if (string.IsNullOrWhiteSpace(settings.OxySettings.Start))
            {
                Oxy = Oxy.Empty;
                return;
            }

            var oxyStart = settings.OxySettings.Start;
            var oxInfo = reverseIndex.GetArrayInfo(oxyStart);
            var OxyRelays = new PlcProperty[oxInfo.Length];
            var OxyFlames = new PlcProperty[oxInfo.Length];

            var varOxyOn = settings.OxySettings.Start.Replace("@", "{0}");
            var varOxyFlame = settings.OxySettings.FlameOn.Replace("@", "{0}");

            for (int i = 0; i < oxInfo.Length; i++)
            {
                OxyRelays[i] = plcIndex[string.Format(varOxyOn, i + oxInfo.Start)];
                OxyFlames[i] = plcIndex[string.Format(varOxyFlame, i + oxInfo.Start)];
            }

            Oxy = new Oxy(oxInfo.Length, OxyRelays, OxyFlames);
        }

        /// <summary>
        /// Unlike Plasma, every laser pattern is required once Start is set: all five are used with
        /// no placeholder fallback, and Start names both the range and the start variables.
        /// </summary>
        private void LoadLaserPlcVariables(UpperCaseDictionary<string, PlcProperty> plcIndex,
            PlcProperty[] reverseIndex, Settings settings)
        {
            if (settings.LaserSettings == null)
            {
                Laser = Laser.Empty;
                return;
            }
            if (string.IsNullOrWhiteSpace(settings.LaserSettings.Start))
            {
                Laser = Laser.Empty;
                return;
            }

            var laserStart = settings.LaserSettings.Start;
            var laInfo = reverseIndex.GetArrayInfo(laserStart);
            var LaserStarts = new PlcProperty[laInfo.Length];
            var LaserRelays = new PlcProperty[laInfo.Length];
            var LaserReadys = new PlcProperty[laInfo.Length];
            var LaserPowers = new PlcProperty[laInfo.Length];
            var LaserFrequencies = new PlcProperty[laInfo.Length];

            var varLaserStart = settings.LaserSettings.Start.Replace("@", "{0}");
            var varIsLaserOn = settings.LaserSettings.LaserIsOn.Replace("@", "{0}");
            var varIsLaserReady = settings.LaserSettings.LaserIsReady.Replace("@", "{0}");
            var varLaserPower = settings.LaserSettings.Power.Replace("@", "{0}");
            var varLaserFrequency = settings.LaserSettings.Frequency.Replace("@", "{0}");

            for (int i = 0; i < laInfo.Length; i++)
            {
                LaserStarts[i] = plcIndex[string.Format(varLaserStart, i + laInfo.Start)];
                LaserRelays[i] = plcIndex[string.Format(varIsLaserOn, i + laInfo.Start)];
                LaserReadys[i] = plcIndex[string.Format(varIsLaserReady, i + laInfo.Start)];
                LaserPowers[i] = plcIndex[string.Format(varLaserPower, i + laInfo.Start)];
                LaserFrequencies[i] = plcIndex[string.Format(varLaserFrequency, i + laInfo.Start)];
            }

            Laser = new Laser(laInfo.Length, LaserStarts, LaserRelays, LaserReadys, LaserPowers, LaserFrequencies);
        }

        /// <summary>
        /// Punch reads only its Start pattern, which gives both the range and the relay variables.
        /// </summary>
        private void LoadPunchPlcVariables(UpperCaseDictionary<string, PlcProperty> plcIndex,
            PlcProperty[] reverseIndex, Settings settings)
        {
            if (settings.PunchSettings == null)
            {
                Punch = Punch.Empty;
                return;
            }
            if (string.IsNullOrWhiteSpace(settings.PunchSettings.Start))
            {
                Punch = Punch.Empty;
                return;
            }

            var punchStart = settings.PunchSettings.Start;
            var punInfo = reverseIndex.GetArrayInfo(punchStart);
            var PunchRelays = new PlcProperty[punInfo.Length];

            var varPunchRelay = settings.PunchSettings.Start.Replace("@", "{0}");

            for (int i = 0; i < punInfo.Length; i++)
            {
                PunchRelays[i] = plcIndex[string.Format(varPunchRelay, i + punInfo.Start)];
            }

            Punch = new Punch(punInfo.Length, PunchRelays);
        }

        /// <summary>
        /// Every custom counter gets the same four prefetched variable names from the settings, so
        /// they share PLC properties; ListLiveVariables adds them per counter and relies on its set
        /// to keep repeats out.
        /// </summary>
        private void CounterSetPlcVariables(Custom counter, UpperCaseDictionary<string, PlcProperty> plcIndex)
        {
            counter.opMode = plcIndex[_settings.PlcPrefetchedVariables.OpMode];
            counter.processStatus = plcIndex[_settings.PlcPrefetchedVariables.ProcessStatus];
            counter.cycleStart = plcIndex[_settings.PlcPrefetchedVariables.CycleStart];
            counter.process = plcIndex[_settings.PlcPrefetchedVariables.Process];
        }

        /// <summary>
        /// Must run after Init: Errors, Plasma, Oxy, Laser and Punch are dereferenced without null
        /// checks, and only PlcVersion is guarded.
        /// </summary>
        public IEnumerable<PlcProperty> ListLiveVariables()
        {
            // The HashSet stops a property shared by several groups or counters from appearing
            // twice, judged by PlcProperty's equality.
            var items = new HashSet<PlcProperty>();

            if (PlcVersion != null)
            {
                foreach (var property in PlcVersion.PlcVersionParts)
                    items.Add(property);
            }

            foreach (var property in Errors.ErrorCharCount)
                items.Add(property);
            foreach (var property in Errors.ErrorClass)
                items.Add(property);
            foreach (var property in Errors.ErrorFirst)
                items.Add(property);
            foreach (var property in Errors.ErrorId)
                items.Add(property);
            foreach (var property in Errors.ErrorMsgString)
                items.Add(property);
            foreach (var property in Errors.ErrorSecond)
                items.Add(property);
            foreach (var property in Errors.ErrorValid)
                items.Add(property);
            foreach (var property in Errors.ErrorFlags)
                items.Add(property);
            foreach (var property in Errors.ErrorLevel)
                items.Add(property);

            foreach (var counter in counters.Values.OfType<PlcVariable>())
                items.Add(counter.PlcProperty);

            foreach (var counter in counters.Values.OfType<Custom>())
            {
                items.Add(counter.cycleStart);
                items.Add(counter.opMode);
                items.Add(counter.process);
                items.Add(counter.processStatus);
            }

            foreach (var property in Plasma.AnalogCurrent)
                items.Add(property);
            foreach (var property in Plasma.Start)
                items.Add(property);
            foreach (var property in Plasma.MainRelay)
                items.Add(property);

            foreach (var property in Oxy.Start)
                items.Add(property);
            foreach (var property in Oxy.FlameOn)
                items.Add(property);

            foreach (var property in Laser.Start)
                items.Add(property);
            foreach (var property in Laser.LaserIsOn)
                items.Add(property);
            foreach (var property in Laser.LaserIsReady)
                items.Add(property);
            foreach (var property in Laser.Power)
                items.Add(property);
            foreach (var property in Laser.Frequency)
                items.Add(property);

            foreach (var property in Punch.Start)
                items.Add(property);

            // Placeholders stand for variables with no PLC source, so they are filtered out;
            // ToList fixes the result at call time.
            return items.Where(x => !(x is DummyPlcProperty)).ToList();
        }

        /// <summary>
        /// Order matters: groups load first because custom counters receive them, and PLC and
        /// custom counters are added before Delta and IsZero counters, which look their sources up
        /// by name. A delta or is-zero entry may only name a counter added before it, otherwise the
        /// dictionary indexer throws KeyNotFoundException.
        /// </summary>
        public void Init(UpperCaseDictionary<string, PlcProperty> plcIndex, PlcProperty[] reverseIndex,
            Dictionary<ProcessWithModeNumber, string> processNames)
        {
            LoadPlcVersionVariables(plcIndex, reverseIndex, _settings);
            LoadErrorPlcVariables(plcIndex, reverseIndex, _settings);
            LoadPlasmaPlcVariables(plcIndex, reverseIndex, _settings);
            LoadOxyPlcVariables(plcIndex, reverseIndex, _settings);
            LoadLaserPlcVariables(plcIndex, reverseIndex, _settings);
            LoadPunchPlcVariables(plcIndex, reverseIndex, _settings);

            foreach (var counterSettings in _settings.Counters.PlcCounters)
            {
                // The property is resolved before the type check, so a bad variable name can fail
                // before an unknown type is reported.
                var plcProperty = XmlCounterHelpers.GetProperty(counterSettings, plcIndex);

                // An unknown type name stops Init with a plain Exception; counters added before it
                // stay in the shared dictionary.
                if (!Types.ContainsKey(counterSettings.Type)) 
                    throw new Exception("Unknown TYPE [" + counterSettings.Type + "] for PLC variable!");

                var counterType = Types[counterSettings.Type];
    
                var counter = new PlcVariable(counterSettings.Name, counterType, plcProperty);
                counter.WriteToLog = counterSettings.WriteToLog;
                counter.WriteToStatus = counterSettings.WriteToStatus;
                counter.Splitter = counterSettings.Splitter;
                // ForceNumericValue applies only to PLC counters; the other kinds set just the
                // log, status and splitter options.
                counter.ForceNumericValue = counterSettings.ForceNumericValue;

                AddCounter(counter);
            }

            foreach (var customCounter in _settings.Counters.CustomCounters)
            {
                // The custom counter is built from the loaded groups and the reverse index, so it
                // depends on the Load calls above having run.
                var counter = HelperFunctions.GetCustomCounter(customCounter.Name, customCounter.CustomEnum, PlcVersion, Errors,
                    Plasma, Oxy, Laser, Punch, reverseIndex, processNames);
                counter.WriteToLog = customCounter.WriteToLog;
                counter.WriteToStatus = customCounter.WriteToStatus;
                counter.Splitter = customCounter.Splitter;
                // Prefetched variables are attached after creation and before the counter goes
                // into the dictionary.
                this.CounterSetPlcVariables(counter, plcIndex);
                AddCounter(counter);
            }

            foreach (var counterDelta in _settings.Counters.CounterDeltas)
            {
                // Delta wraps the existing counter instance rather than its name, so the source
                // must already be present.
                var counter = new Delta(counterDelta.Name, counters[counterDelta.CounterName]);
                counter.WriteToLog = counterDelta.WriteToLog;
                counter.WriteToStatus = counterDelta.WriteToStatus;
                counter.Splitter = counterDelta.Splitter;
                AddCounter(counter);
            }

            foreach (var counterIsZero in _settings.Counters.CounterIsZeros)
            {
                var counter = new IsZero(counterIsZero.Name, counters[counterIsZero.CounterName]);
                counter.WriteToLog = counterIsZero.WriteToLog;
                counter.WriteToStatus = counterIsZero.WriteToStatus;
                counter.Splitter = counterIsZero.Splitter;
                AddCounter(counter);
            }

            // Runs last so it sees every counter and the Errors group.
            var versionExtractor = new VersionExtractor(counters, Errors);

            Version = versionExtractor.GetVersion();
            DummyPlcVariables = versionExtractor.DummyPlcVariables();
        }
    }
}
