/*
 * Turns raw controller snapshots into per-cycle Collected records and labels a record whenever
 * something changed since the previous one. The constructor builds an upper-case name lookup from
 * the reverse index, lets a suite factory fill the shared counter dictionary and supply the error
 * slot layout, then freezes the counters into an array. Each EvaluateStep call runs those
 * counters, decodes every error slot either directly or through GetErrorFromPdcCode and the static
 * TempStates table, blanks low-grade errors, and keeps the result as the baseline for the next
 * call. That baseline record is the one field EvaluateStep reassigns, so calls must run one at a
 * time.
 */
#region using

using System;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector.CounterTypes;
using Fenvovan.LORRERIX.DataAcquiring.Counters;
using Fenvovan.LORRERIX.DataAcquiring.Counters.CustomImplementation;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    /// <summary>
    /// Evaluates one controller snapshot per call and keeps the last completed result so that
    /// changes between cycles can be detected. Counter results and decoded error slots go into a
    /// Collected record. A change in a splitter counter or in any error slot labels the record
    /// through its Splitter.
    /// </summary>
    public class FenvovanConnector : IFenvovanConnector, IVersion
    {
        #region Public Fields

        /// <summary>
        /// Errors with a class below this value are blanked before they are compared, so they
        /// neither show in the record nor start a new one. It is set once in the constructor, and
        /// Warning is the default.
        /// </summary>
        public readonly ErrorClass MinimalErrorLevel;

        #endregion

        #region Private Fields

        /// <summary>
        /// This dictionary is handed to the suite factory in the constructor and is not filled
        /// anywhere else in this class. Its keys become the keys of each record's Data and can
        /// appear as the Splitter label.
        /// </summary>
        private readonly Dictionary<string, BaseCounter> _counters = new Dictionary<string, BaseCounter>();
        /// <summary>
        /// A copy of _counters taken right after the suite is initialized. Evaluation order, and
        /// which splitter names a record, follow this array. Counters added to _counters after
        /// construction are not evaluated.
        /// </summary>
        private readonly KeyValuePair<string, BaseCounter>[] _countersArray;
        /// <summary>
        /// Keys are property names in upper case, built by GetPropertyIndexer.
        /// </summary>
        private readonly UpperCaseDictionary<string, PlcProperty> _propertyIndexer;
        /// <summary>
        /// The suite's error layout. The slot property arrays are indexed by slot number and must
        /// each have at least Count entries, since every one is indexed up to Count - 1.
        /// </summary>
        private Errors _errors;
        /// <summary>
        /// The result of the last completed cycle. It starts as a record created with the error
        /// slot count, so the first cycle has an entry to compare against for every slot.
        /// </summary>
        private Collected _previouslyCollected;

        #endregion

        #region Properties

        /// <summary>
        /// The number of entries in the reverse index passed to the constructor. It includes the
        /// int-return-value and dummy properties that the name lookup leaves out.
        /// </summary>
        public int ExpectedInputLength { get; private set; }
        /// <summary>
        /// Taken from the suite once, at construction.
        /// </summary>
        public short[] Version { get; private set; }
        /// <summary>
        /// Returns a new empty list on every read, so items a caller adds are not kept.
        /// </summary>
        public List<PlcVariable> DummyPlcVariables { get { return new List<PlcVariable>(); } }
        /// <summary>
        /// A list copied once at construction; later changes to the suite's own list are not seen.
        /// </summary>
        public ICollection<PlcProperty> LiveVariables { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the upper-case name lookup passed to the suite. PlcPropertyIntReturnValue and
        /// DummyPlcProperty entries are skipped. Names that differ only in case share one key, and
        /// the later property in the array wins. An empty array gives an empty lookup.
        /// </summary>
        public static UpperCaseDictionary<string, PlcProperty> GetPropertyIndexer(PlcProperty[] reverseIndex)
        {
            // A plain Dictionary with the default comparer is case-sensitive. Names only merge
            // because every key passes through ToUpper first. ToUpper without an argument uses the
            // current culture's casing rules, so the key built for a given name can depend on the
            // culture of the calling thread. A property whose Name is null reaches ToUpper and
            // throws NullReferenceException, which ends the build and, through the constructor,
            // the whole connector. A null reverseIndex throws as soon as the loop below starts to
            // enumerate it.
            var strToPlcMapping = new Dictionary<string, PlcProperty>();
            // The array is walked front to back, so its order decides which of two names that
            // differ only in case stays in the lookup. For example, "Speed" at position 3 and
            // "SPEED" at position 7 both map to the key "SPEED", and the entry from position 7 is
            // the one kept. A null element passes both type tests, because an is test on null is
            // false, and then throws when its Name is read.
            foreach (var plcProperty in reverseIndex)
            {
                // Properties returning an int value cannot be reached by name.
                if (plcProperty is PlcPropertyIntReturnValue) continue;
                //Dummy-Property nicht mittrainieren
                if (plcProperty is DummyPlcProperty) continue;

                // Indexer assignment rather than Add, so a duplicate upper-case name overwrites
                // the earlier entry instead of throwing.
                strToPlcMapping[plcProperty.Name.ToUpper()] = plcProperty;
            }
            // The intermediate dictionary already holds upper-case keys, and it is handed to the
            // UpperCaseDictionary constructor. The object returned here is what the constructor
            // stores in _propertyIndexer and passes to the suite's Init. This method reads no
            // instance state, which is why it can be static and be called before any field of the
            // connector is set.
            return new UpperCaseDictionary<string, PlcProperty>(strToPlcMapping);
        }

        /// <summary>
        /// The order of steps matters. The lookup must exist before Init receives it. The suite
        /// must have put its counters into _counters before the array copy below, because nothing
        /// adds them later. The previous record must be sized from the slot count before the first
        /// EvaluateStep.
        /// </summary>
        public FenvovanConnector(PlcProperty[] reverseIndex, Func<Dictionary<string, BaseCounter>, ICounterSuite> getSuite, Dictionary<ProcessWithModeNumber, string> processNames, ErrorClass minimalErrorLevel = ErrorClass.Warning)
        {
            // This must come before suite.Init, which receives the lookup.
            _propertyIndexer = GetPropertyIndexer(reverseIndex);
            // The suite gets the dictionary itself, not a copy. Whatever it holds once Init
            // returns is what EvaluateStep runs.
            var suite = getSuite(_counters);
            // Init receives three things: the name lookup, the full reverse index (including the
            // int-return-value and dummy properties that the lookup leaves out), and the process
            // names passed through unchanged. If Init or the factory throws, the exception leaves
            // the constructor and no connector exists. Errors, Version and ListLiveVariables are
            // read from the suite only after this call, so they reflect whatever Init set up.
            suite.Init(_propertyIndexer, reverseIndex, processNames);
            // Kept by reference. EvaluateStep reads Count and the slot arrays from it on every
            // cycle.
            _errors = suite.Errors;
            // The setter is private and is called nowhere else in this class, so Version keeps the
            // suite's value from construction for the connector's whole life. The class reads
            // nothing from the suite after the constructor, except through the _errors reference
            // and the counters it placed in the shared dictionary.
            Version = suite.Version;
            // ToList builds a new List from whatever sequence ListLiveVariables returns, so
            // LiveVariables is a snapshot taken at this moment. If ListLiveVariables returns null,
            // ToList throws ArgumentNullException and construction fails. The method is called
            // only once, here, so any work it does is not repeated per cycle.
            LiveVariables = suite.ListLiveVariables().ToList();
            // Sized with the slot count, so _previouslyCollected.Errors[i] exists for every slot
            // on the first cycle.
            _previouslyCollected = new Collected(suite.Errors.Count);

            // Copied once so the per-cycle loop can index an array instead of enumerating the
            // dictionary.
            _countersArray = new KeyValuePair<string, BaseCounter>[_counters.Count];
            // The index starts at zero and is increased once per dictionary entry. The array was
            // sized from _counters.Count just above, so the loop fills every position exactly
            // once, as long as nothing changes the dictionary between the sizing and the loop.
            // With three counters, index takes the values 0, 1 and 2 and ends at 3, which equals
            // the array length.
            var index = 0;
            // Dictionary does not document its enumeration order. Whatever order it gives at this
            // moment is fixed into the array, and from then on it decides two things each cycle:
            // which counter is evaluated first, and which changed splitter wins when several
            // change in the same cycle. Changing the order in which the suite adds counters can
            // therefore change the Splitter label even when the values are the same.
            foreach (var keyValue in _counters)
            {
                // The array keeps the dictionary's enumeration order at this moment, which is the
                // order counters run and splitters are tested.
                _countersArray[index++] = new KeyValuePair<string, BaseCounter>(keyValue.Key, keyValue.Value);
            }
            // This counts the whole reverse index, including the properties the lookup leaves out.
            ExpectedInputLength = reverseIndex.Length;
            // The field is readonly and set only here, so the threshold cannot change after
            // construction. It is read only inside EvaluateStep, so assigning it last in the
            // constructor is harmless: nothing earlier in the constructor runs a cycle. A caller
            // that passes no value gets Warning, and every class in EvaluateStep is compared with
            // that enum member's integer value.
            MinimalErrorLevel = minimalErrorLevel;
        }

        /// <summary>
        /// Runs one cycle: every counter in array order, then every error slot, then stores the
        /// result as the previous record. The returned Splitter is "ERROR" when any error slot
        /// changed. Otherwise it is the key of the first changed splitter counter, or null when
        /// nothing changed. Calls must not overlap, because each one reads and then replaces the
        /// stored previous record.
        /// </summary>
        public Collected EvaluateStep(TimeSpan duration, byte[] binaryData, Dictionary<string, object> plcValues)
        {
            // 2^1
            const int keyExistsBit = 2;

            // The count is read once per cycle. The current record is created with the same count,
            // so every slot index below it is written by the error loop.
            var errorCount = _errors.Count;
            // A new record is built on every call, so a returned record is never refilled by a
            // later cycle. The same object is kept as the baseline, though, and the next call
            // compares against its Data and Errors. A caller who changes the returned record's
            // Data or Errors also changes what the next cycle compares with. For example, clearing
            // a splitter key there makes the next cycle see null as the previous value, and a
            // non-null result then splits.
            var currentCollected = new Collected(errorCount);

            // The step carries the previous cycle's record, not the one being built here. The
            // record a counter can reach through it therefore holds last cycle's results and none
            // of the results produced earlier in this loop.
            var bdeCollectorStep = new BdeCollectorStep(duration, new MachineState(binaryData), _previouslyCollected, _counters);

            //iterators are much slower here (custom version)
            //http://www.codeproject.com/Articles/251166/The-Overhead-of-LINQ-over-Language-Constructs
            for (int i = 0; i < _countersArray.Length; i++)
            {
                // The counter object is passed twice: once as the target of the Evaluate call and
                // once as its first argument. The step also carries the whole _counters
                // dictionary, so a counter can reach other counters through it. If Evaluate
                // throws, the loop stops, the error slots are not read, and the stored baseline
                // stays unchanged. The next call then compares with the record from the last cycle
                // that completed.
                var keyValue = _countersArray[i];
                // The result may be null; the splitter test below handles null on either side.
                var evaluated = keyValue.Value.Evaluate(keyValue.Value, bdeCollectorStep);
                // The indexer stores null results too, so every counter key is present in the
                // record after each cycle. The change test in the next cycle depends on that.
                currentCollected.Data[keyValue.Key] = evaluated;

                // Only counters flagged as splitters are considered. Only the first one in array
                // order that changed names the record, and later changed splitters in the same
                // cycle are not reported.
                if (keyValue.Value.Splitter && currentCollected.Splitter == null)
                {
                    // The check calls Equals on the previous value, so the runtime type of that
                    // value decides what counts as equal. Boxed numbers, strings and other types
                    // that override Equals compare by value. A reference type without an override
                    // compares by identity. For such a type, a counter that builds a new object on
                    // every cycle splits every cycle, even when the contents are the same. One
                    // that returns the same instance never splits while that instance stays in
                    // place.
                    object previous = null;
                    // When the key is missing, TryGetValue leaves previous null, so a counter seen
                    // for the first time behaves as if its last value was null.
                    _previouslyCollected.Data.TryGetValue(keyValue.Key, out previous);
                    // A missing or null previous value counts as null. So null then 5 splits, 5
                    // then null splits, while null then null and 5 then 5 do not. Equals on boxed
                    // values also checks the type, so an int 5 followed by a long 5 counts as a
                    // change; a counter must return the same type every cycle.
                    if ((previous == null && evaluated != null) || (previous != null && !previous.Equals(evaluated)))
                    {
                        // The counter's key becomes the label of the new record.
                        currentCollected.Splitter = keyValue.Key;
                    }
                }
            }

            #region collect errors

            // For each slot, in order: decode it, blank it if below MinimalErrorLevel, then
            // compare it with the same slot of the previous cycle. Slots whose class property is a
            // placeholder have their class derived from flags, level and code. All other slots
            // read it directly.
            for (int i = 0; i < errorCount; i++)
            {
                //erste Iteration: Error ab SERVICE2018
                if (_errors.ErrorClass[i] is DummyPlcProperty)
                {
                    //converting errors
                    currentCollected.Errors[i] = GetErrorFromPdcCode(_errors, binaryData, i);
                }
                else
                {
                    // These are unboxing casts. The property must return exactly an int here, and
                    // a boxed short or uint would throw InvalidCastException. The same exact-type
                    // rule holds for every cast in this branch.
                    var flags = (int) _errors.ErrorFlags[i].GetValue(binaryData);
                    // The valid property must return a boxed bool.
                    var isValid = (bool) _errors.ErrorValid[i].GetValue(binaryData);

                    // The last argument is true only when the slot is valid and bit 1 (value 2) of
                    // flags is set. For example, flags 3 and valid gives true, flags 1 and valid
                    // gives false, and flags 2 with valid false gives false. The class is read
                    // straight from the controller as a short, not derived.
                    var error = new Error( (int)_errors.ErrorId[i].GetValue(binaryData),(short)_errors.ErrorClass[i].GetValue(binaryData), (int)_errors.ErrorCharCount[i].GetValue(binaryData), (double)_errors.ErrorFirst[i].GetValue(binaryData), (double)_errors.ErrorSecond[i].GetValue(binaryData), (string)_errors.ErrorMsgString[i].GetValue(binaryData), isValid && (flags & keyExistsBit) == keyExistsBit );
                    // In this branch a slot whose valid property is false is not replaced with an
                    // empty error. It is stored with every value read from the controller, and
                    // only its last argument is forced to false. For example, an invalid slot with
                    // id 42 and class 5 still keeps class 5 and can set the ERROR label. That
                    // differs from GetErrorFromPdcCode, which returns an empty error for an
                    // invalid slot. The level property is not read in this branch at all.
                    currentCollected.Errors[i] = error;
                }
                // Error.Class is compared with the integer value of the ErrorClass enum. Any error
                // graded below it is replaced with an empty one, whichever branch produced it, so
                // it is neither kept in the record nor seen as a change.
                if (currentCollected.Errors[i].Class < (int)MinimalErrorLevel)
                {
                    // The slot is stored as empty, and the comparison below treats it as an empty
                    // error.
                    currentCollected.Errors[i] = Error.EmptyError();
                }

                // The comparison runs after blanking, so a change among errors below
                // MinimalErrorLevel alone never starts a new record. The assignment is
                // unconditional, so an error change replaces any counter key chosen as the label
                // above; errors take precedence over counters.
                if (currentCollected.Errors[i] != _previouslyCollected.Errors[i])
                {
                    // This may be assigned several times in one cycle; the label stays the same.
                    currentCollected.Splitter = "ERROR";
                }
            }

            #endregion

            // This is reached only when nothing above threw. A failed cycle leaves the previous
            // record as it was, so the next cycle compares with the last completed one.
            _previouslyCollected = currentCollected;
            // The record returned is the same one now kept as the previous record.
            return currentCollected;
        }


        /// <summary>
        /// Always throws a System.Exception. Its message lists, one per line, the id, valid, flags,
        /// level and charCount properties of slot i, with their names, .NET types and values read
        /// from binaryData. It is called when a code falls outside the range of TempStates.
        /// </summary>
        public void ThrowError(Errors errors, byte[] binaryData, int i)
        {
            // The lines are collected here and joined into one message at the end, in the order
            // id, valid, flags, level, charCount. The class, first, second and message-string
            // properties are not included. Each value is read again from binaryData while the
            // message is built. If one of those reads throws, that exception leaves this method
            // instead of the intended one, and the lines not yet built are lost.
            var messages = new List<string>();
            // Each line names the role, then the property name, its type and its current value.
            var bind = new Func<string, PlcProperty[], int, string>((string name, PlcProperty[] plcProperty, int index) => $"Property: {name}, PropertyName: {plcProperty[i].Name}, PropertyType: {plcProperty[i].Type.FullName}, Value: {plcProperty[i].GetValue(binaryData)}");
            // On the path from GetErrorFromPdcCode, this is the id that failed the range check, so
            // its value is zero, negative or above 2000. The property name and .NET type that are
            // printed let a reader match the value to the controller variable that produced it.
            messages.Add(bind("id", errors.ErrorId, i));
            // When the call comes from GetErrorFromPdcCode, this line always shows True, because
            // invalid slots return an empty error before the id is ever checked.
            messages.Add(bind("valid", errors.ErrorValid, i));
            // On the path from GetErrorFromPdcCode, bit 1 of this value is always clear. Slots
            // with that bit set take the keyed branch and return before the range check, so only
            // flags such as 0 or 1 in the two lowest bits reach this message.
            messages.Add(bind("flags", errors.ErrorFlags, i));
            // GetErrorFromPdcCode has not read the level yet when it calls this method, because
            // the level is read only after the range check. This line therefore shows the value
            // that would have been graded if the id had been in range.
            messages.Add(bind("level", errors.ErrorLevel, i));
            // When a value is null, string interpolation writes it as empty text. A missing value
            // therefore shows as "Value: " with nothing after it, rather than failing.
            messages.Add(bind("charCount", errors.ErrorCharCount, i));
            // A plain Exception, so a caller cannot catch it by a narrower type.
            throw new Exception(string.Join(Environment.NewLine, messages));
        }

        /// <summary>
        /// Derives a graded error for a slot whose class property is a placeholder. The checks run
        /// in a fixed order. First, a slot that is not valid returns an empty error and nothing
        /// else is read. Second, a slot with flag bit 1 set gets class 4 or 2, depending on bit 0,
        /// and is marked true. Third, an id outside 1..2000 throws through ThrowError. Fourth,
        /// level 0 or 1 becomes class 1 or 2. Otherwise the class comes from the TempStates entry
        /// for the id. EvaluateStep compares whatever class comes out of here with
        /// MinimalErrorLevel.
        /// </summary>
        public Error GetErrorFromPdcCode(Errors errors, byte[] binaryData, int i)
        {
            // 2^1
            const int keyExistsBit = 2;
            // 2^0
            const int isCodeBit = 1;

            // An invalid slot returns before the id is read or checked, so it can never reach
            // ThrowError whatever the other properties hold.
            var isValid = (bool)_errors.ErrorValid[i].GetValue(binaryData);
            // This is the first and only property read for an invalid slot. The unboxing cast
            // needs the valid property to return a boxed bool, and any other type throws
            // InvalidCastException before the check runs. The empty error returned here then goes
            // through the same blanking and change test in EvaluateStep as any other result.
            if(!isValid) return Error.EmptyError();

            // All six reads here run before any branch. A cast failure in any of them therefore
            // throws for keyed slots too, even though the keyed branch uses only some of the
            // values. Like every cast in this method, this one unboxes, so the flags property must
            // return exactly an int.
            var flags = (int)_errors.ErrorFlags[i].GetValue(binaryData);
            // The character count is passed unchanged to the Error on every path that returns a
            // built error. It must be a boxed int, because a boxed short or long would throw
            // InvalidCastException here.
            var charCount = (int)_errors.ErrorCharCount[i].GetValue(binaryData);
            // This is an unboxing cast to double, so a float or int value throws
            // InvalidCastException. The value is copied into every built Error that this method
            // returns, keyed or not.
            var first = (double)errors.ErrorFirst[i].GetValue(binaryData);
            // The same exact-type rule as for the first value applies: the property must return a
            // boxed double.
            var second = (double)errors.ErrorSecond[i].GetValue(binaryData);
            // Unlike the value-type reads, this is a reference cast. A null result passes through
            // as a null message, while any non-string object throws InvalidCastException.
            var msg = (string)errors.ErrorMsgString[i].GetValue(binaryData);
            // The id is read before the keyed test, so keyed errors carry it without any range
            // check. Their id can be 0, negative or above 2000 and still produce an error of class
            // 4 or 2. Only the code path further down validates the id against the table bounds.
            var id = (int)_errors.ErrorId[i].GetValue(binaryData);

            // Bit 1 (value 2) marks a keyed error, and bit 0 (value 1) then picks the class. For
            // example, flags 3 gives class 4, flags 2 gives class 2, and flags 1 or 0 falls
            // through to the code path below.
            if ((flags & keyExistsBit) == keyExistsBit)
            {
                //remappen der Fehlerklasse
                var errorLevel = (flags & isCodeBit) == isCodeBit ? 4 : 2;
                // This is the only branch of this method that marks the error true; both code-path
                // results below pass false.
                return new Error(id, (short)errorLevel, charCount, first, second, msg, true);

            }

            // These bounds match TempStates, which holds one entry for each code from 0 to 2000. A
            // code above 2000 needs both a new table entry and a wider check here, or the lookup
            // below would index past the end. Slots that took the keyed branch above return before
            // this check, so their id is never range-checked.
            if (id <= 0 || id > 2000)
            {
                // ThrowError always throws. The exception leaves EvaluateStep as well, and that
                // cycle's record is then never stored as the previous one.
                ThrowError(errors, binaryData, i);
                id = 0;
            }

            // The level is read only for codes that passed the range check and were not keyed.
            var level = (int)_errors.ErrorLevel[i].GetValue(binaryData);
            // The level is remapped to class level + 1, so level 0 gives class 1 and level 1 gives
            // class 2. Any other level, including a negative one, is graded through TempStates
            // instead.
            if (level == 0 || level == 1)
            {
                //remappen des Levels
                var errorLevel = level + 1;
                // Level 1 and keyed flags 2 both give class 2. The results differ only in their
                // last argument: false here, true in the keyed branch. For example, id 500 with
                // flags 0 and level 0 returns class 1 with false, while the same slot with level 1
                // returns class 2 with false. The id has passed the range check by now, but the
                // table is not consulted on this path.
                return new Error(id, (short)errorLevel, charCount, first, second, msg, false);
            }
            // Only ids from 1 to 2000 get here, so the index is inside the 2001-entry table.
            var state = TempStates[id];
            // The class is the underlying value of the StopClass member plus 3. For example, code
            // 16 maps to eESC_STOP, so its class is that member's value plus 3.
            return new Error(id, (short)(state + 3), charCount, first, second, msg, false);
        }



        #endregion


        #region PRIVATE

        /// <summary>
        /// This table gives the stop class for each error code, indexed by the code number, so the
        /// entry marked n must sit at index n. Inserting or removing a line shifts every code after
        /// it. It has 2001 entries, for codes 0 to 2000, and the range check in GetErrorFromPdcCode
        /// relies on that length. It is static, so all connectors share it, and an element assigned
        /// through this field changes the grading for every instance.
        /// </summary>
        public static StopClass[] TempStates = new[]
        {
            StopClass.eESC_NOSTOP, // 00
            StopClass.eESC_DEENERGIZE, // 01
            StopClass.eESC_NOSTOP, // 02
            StopClass.eESC_FASTSTOP, // 03
            StopClass.eESC_DEENERGIZE, // 04
            StopClass.eESC_DEENERGIZE, // 05
            StopClass.eESC_DEENERGIZE, // 06
            StopClass.eESC_DEENERGIZE, // 07
            StopClass.eESC_DEENERGIZE, // 08
            StopClass.eESC_NOSTOP, // 09
            StopClass.eESC_NOSTOP, // 10
            StopClass.eESC_NOSTOP, // 11
            StopClass.eESC_NOSTOP, // 12
            StopClass.eESC_NOSTOP, // 13
            StopClass.eESC_NOSTOP, // 14
            StopClass.eESC_FASTSTOP, // 15
            StopClass.eESC_STOP, // 16
            StopClass.eESC_NOSTOP, // 17
            StopClass.eESC_NOSTOP, // 18
            StopClass.eESC_NOSTOP, // 19
            StopClass.eESC_NOSTOP, // 20
            StopClass.eESC_NOSTOP, // 21
            StopClass.eESC_NOSTOP, // 22
            StopClass.eESC_NOSTOP, // 23
            StopClass.eESC_NOSTOP, // 24
            StopClass.eESC_NOSTOP, // 25
            StopClass.eESC_NOSTOP, // 26
            StopClass.eESC_NOSTOP, // 27
            StopClass.eESC_NOSTOP, // 28
            StopClass.eESC_NOSTOP, // 29
            StopClass.eESC_NOSTOP, // 30
            StopClass.eESC_NOSTOP, // 31
            StopClass.eESC_STOP, // 32
            StopClass.eESC_NOSTOP, // 33
            StopClass.eESC_NOSTOP, // 34
            StopClass.eESC_NOSTOP, // 35
            StopClass.eESC_NOSTOP, // 36
            StopClass.eESC_NOSTOP, // 37
            StopClass.eESC_NOSTOP, // 38
            StopClass.eESC_STOP, // 39
            StopClass.eESC_STOP, // 40
            StopClass.eESC_NOSTOP, // 41
            StopClass.eESC_NOSTOP, // 42
            StopClass.eESC_NOSTOP, // 43
            StopClass.eESC_NOSTOP, // 44
            StopClass.eESC_NOSTOP, // 45
            StopClass.eESC_NOSTOP, // 46
            StopClass.eESC_NOSTOP, // 47
            StopClass.eESC_NOSTOP, // 48
            StopClass.eESC_NOSTOP, // 49
            StopClass.eESC_NOSTOP, // 50
            StopClass.eESC_NOSTOP, // 51
            StopClass.eESC_NOSTOP, // 52
            StopClass.eESC_NOSTOP, // 53
            StopClass.eESC_NOSTOP, // 54
            StopClass.eESC_NOSTOP, // 55
            StopClass.eESC_NOSTOP, // 56
            StopClass.eESC_NOSTOP, // 57
            StopClass.eESC_NOSTOP, // 58
            StopClass.eESC_NOSTOP, // 59
            StopClass.eESC_NOSTOP, // 60
            StopClass.eESC_NOSTOP, // 61
            StopClass.eESC_NOSTOP, // 62
            StopClass.eESC_NOSTOP, // 63
            StopClass.eESC_NOSTOP, // 64
            StopClass.eESC_NOSTOP, // 65
            StopClass.eESC_NOSTOP, // 66
            StopClass.eESC_NOSTOP, // 67
            StopClass.eESC_NOSTOP, // 68
            StopClass.eESC_NOSTOP, // 69
            StopClass.eESC_NOSTOP, // 70
            StopClass.eESC_NOSTOP, // 71
            StopClass.eESC_NOSTOP, // 72
            StopClass.eESC_NOSTOP, // 73
            StopClass.eESC_NOSTOP, // 74
            StopClass.eESC_NOSTOP, // 75
            StopClass.eESC_NOSTOP, // 76
            StopClass.eESC_NOSTOP, // 77
            StopClass.eESC_NOSTOP, // 78
            StopClass.eESC_NOSTOP, // 79
            StopClass.eESC_STOP, // 80
            StopClass.eESC_STOP, // 81
            StopClass.eESC_NOSTOP, // 82
            StopClass.eESC_NOSTOP, // 83
            StopClass.eESC_STOP, // 84
            StopClass.eESC_NOSTOP, // 85
            StopClass.eESC_NOSTOP, // 86
            StopClass.eESC_NOSTOP, // 87
            StopClass.eESC_NOSTOP, // 88
            StopClass.eESC_NOSTOP, // 89
            StopClass.eESC_NOSTOP, // 90
            StopClass.eESC_NOSTOP, // 91
            StopClass.eESC_NOSTOP, // 92
            StopClass.eESC_NOSTOP, // 93
            StopClass.eESC_NOSTOP, // 94
            StopClass.eESC_NOSTOP, // 95
            StopClass.eESC_NOSTOP, // 96
            StopClass.eESC_NOSTOP, // 97
            StopClass.eESC_NOSTOP, // 98
            StopClass.eESC_NOSTOP, // 99
            StopClass.eESC_NOSTOP, // 100
            StopClass.eESC_NOSTOP, // 101
            StopClass.eESC_NOSTOP, // 102
            StopClass.eESC_NOSTOP, // 103
            StopClass.eESC_NOSTOP, // 104
            StopClass.eESC_NOSTOP, // 105
            StopClass.eESC_NOSTOP, // 106
            StopClass.eESC_NOSTOP, // 107
            StopClass.eESC_NOSTOP, // 108
            StopClass.eESC_NOSTOP, // 109
            StopClass.eESC_NOSTOP, // 110
            StopClass.eESC_NOSTOP, // 111
            StopClass.eESC_NOSTOP, // 112
            StopClass.eESC_NOSTOP, // 113
            StopClass.eESC_NOSTOP, // 114
            StopClass.eESC_NOSTOP, // 115
            StopClass.eESC_NOSTOP, // 116
            StopClass.eESC_NOSTOP, // 117
            StopClass.eESC_NOSTOP, // 118
            StopClass.eESC_NOSTOP, // 119
            StopClass.eESC_NOSTOP, // 120
            StopClass.eESC_NOSTOP, // 121
            StopClass.eESC_NOSTOP, // 122
            StopClass.eESC_NOSTOP, // 123
            StopClass.eESC_NOSTOP, // 124
            StopClass.eESC_NOSTOP, // 125
            StopClass.eESC_NOSTOP, // 126
            StopClass.eESC_NOSTOP, // 127
            StopClass.eESC_NOSTOP, // 128
            StopClass.eESC_NOSTOP, // 129
            StopClass.eESC_NOSTOP, // 130
            StopClass.eESC_NOSTOP, // 131
            StopClass.eESC_NOSTOP, // 132
            StopClass.eESC_NOSTOP, // 133
            StopClass.eESC_NOSTOP, // 134
            StopClass.eESC_NOSTOP, // 135
            StopClass.eESC_NOSTOP, // 136
            StopClass.eESC_NOSTOP, // 137
            StopClass.eESC_NOSTOP, // 138
            StopClass.eESC_NOSTOP, // 139
            StopClass.eESC_NOSTOP, // 140
            StopClass.eESC_NOSTOP, // 141
            StopClass.eESC_NOSTOP, // 142
            StopClass.eESC_NOSTOP, // 143
            StopClass.eESC_NOSTOP, // 144
            StopClass.eESC_NOSTOP, // 145
            StopClass.eESC_NOSTOP, // 146
            StopClass.eESC_NOSTOP, // 147
            StopClass.eESC_NOSTOP, // 148
            StopClass.eESC_NOSTOP, // 149
            StopClass.eESC_NOSTOP, // 150
            StopClass.eESC_NOSTOP, // 151
            StopClass.eESC_STOP, // 152
            StopClass.eESC_STOP, // 153
            StopClass.eESC_NOSTOP, // 154
            StopClass.eESC_NOSTOP, // 155
            StopClass.eESC_NOSTOP, // 156
            StopClass.eESC_NOSTOP, // 157
            StopClass.eESC_NOSTOP, // 158
            StopClass.eESC_NOSTOP, // 159
            StopClass.eESC_NOSTOP, // 160
            StopClass.eESC_NOSTOP, // 161
            StopClass.eESC_NOSTOP, // 162
            StopClass.eESC_NOSTOP, // 163
            StopClass.eESC_NOSTOP, // 164
            StopClass.eESC_NOSTOP, // 165
            StopClass.eESC_NOSTOP, // 166
            StopClass.eESC_NOSTOP, // 167
            StopClass.eESC_NOSTOP, // 168
            StopClass.eESC_NOSTOP, // 169
            StopClass.eESC_NOSTOP, // 170
            StopClass.eESC_NOSTOP, // 171
            StopClass.eESC_NOSTOP, // 172
            StopClass.eESC_NOSTOP, // 173
            StopClass.eESC_NOSTOP, // 174
            StopClass.eESC_NOSTOP, // 175
            StopClass.eESC_NOSTOP, // 176
            StopClass.eESC_NOSTOP, // 177
            StopClass.eESC_NOSTOP, // 178
            StopClass.eESC_NOSTOP, // 179
            StopClass.eESC_NOSTOP, // 180
            StopClass.eESC_NOSTOP, // 181
            StopClass.eESC_NOSTOP, // 182
            StopClass.eESC_NOSTOP, // 183
            StopClass.eESC_NOSTOP, // 184
            StopClass.eESC_NOSTOP, // 185
            StopClass.eESC_NOSTOP, // 186
            StopClass.eESC_NOSTOP, // 187
            StopClass.eESC_NOSTOP, // 188
            StopClass.eESC_NOSTOP, // 189
            StopClass.eESC_NOSTOP, // 190
            StopClass.eESC_NOSTOP, // 191
            StopClass.eESC_NOSTOP, // 192
            StopClass.eESC_NOSTOP, // 193
            StopClass.eESC_NOSTOP, // 194
            StopClass.eESC_NOSTOP, // 195
            StopClass.eESC_NOSTOP, // 196
            StopClass.eESC_NOSTOP, // 197
            StopClass.eESC_NOSTOP, // 198
            StopClass.eESC_NOSTOP, // 199
            StopClass.eESC_STOP, // 200
            StopClass.eESC_STOP, // 201
            StopClass.eESC_NOSTOP, // 202
            StopClass.eESC_NOSTOP, // 203
            StopClass.eESC_STOP, // 204
            StopClass.eESC_NOSTOP, // 205
            StopClass.eESC_NOSTOP, // 206
            StopClass.eESC_NOSTOP, // 207
            StopClass.eESC_NOSTOP, // 208
            StopClass.eESC_NOSTOP, // 209
            StopClass.eESC_NOSTOP, // 210
            StopClass.eESC_NOSTOP, // 211
            StopClass.eESC_NOSTOP, // 212
            StopClass.eESC_NOSTOP, // 213
            StopClass.eESC_NOSTOP, // 214
            StopClass.eESC_NOSTOP, // 215
            StopClass.eESC_NOSTOP, // 216
            StopClass.eESC_NOSTOP, // 217
            StopClass.eESC_NOSTOP, // 218
            StopClass.eESC_NOSTOP, // 219
            StopClass.eESC_NOSTOP, // 220
            StopClass.eESC_NOSTOP, // 221
            StopClass.eESC_NOSTOP, // 222
            StopClass.eESC_NOSTOP, // 223
            StopClass.eESC_NOSTOP, // 224
            StopClass.eESC_NOSTOP, // 225
            StopClass.eESC_NOSTOP, // 226
            StopClass.eESC_NOSTOP, // 227
            StopClass.eESC_NOSTOP, // 228
            StopClass.eESC_NOSTOP, // 229
            StopClass.eESC_NOSTOP, // 230
            StopClass.eESC_NOSTOP, // 231
            StopClass.eESC_NOSTOP, // 232
            StopClass.eESC_NOSTOP, // 233
            StopClass.eESC_NOSTOP, // 234
            StopClass.eESC_NOSTOP, // 235
            StopClass.eESC_NOSTOP, // 236
            StopClass.eESC_NOSTOP, // 237
            StopClass.eESC_NOSTOP, // 238
            StopClass.eESC_NOSTOP, // 239
            StopClass.eESC_NOSTOP, // 240
            StopClass.eESC_NOSTOP, // 241
            StopClass.eESC_NOSTOP, // 242
            StopClass.eESC_NOSTOP, // 243
            StopClass.eESC_NOSTOP, // 244
            StopClass.eESC_NOSTOP, // 245
            StopClass.eESC_NOSTOP, // 246
            StopClass.eESC_NOSTOP, // 247
            StopClass.eESC_NOSTOP, // 248
            StopClass.eESC_NOSTOP, // 249
            StopClass.eESC_NOSTOP, // 250
            StopClass.eESC_NOSTOP, // 251
            StopClass.eESC_NOSTOP, // 252
            StopClass.eESC_NOSTOP, // 253
            StopClass.eESC_NOSTOP, // 254
            StopClass.eESC_NOSTOP, // 255
            StopClass.eESC_NOSTOP, // 256
            StopClass.eESC_NOSTOP, // 257
            StopClass.eESC_NOSTOP, // 258
            StopClass.eESC_NOSTOP, // 259
            StopClass.eESC_NOSTOP, // 260
            StopClass.eESC_NOSTOP, // 261
            StopClass.eESC_NOSTOP, // 262
            StopClass.eESC_NOSTOP, // 263
            StopClass.eESC_NOSTOP, // 264
            StopClass.eESC_NOSTOP, // 265
            StopClass.eESC_NOSTOP, // 266
            StopClass.eESC_NOSTOP, // 267
            StopClass.eESC_NOSTOP, // 268
            StopClass.eESC_NOSTOP, // 269
            StopClass.eESC_NOSTOP, // 270
            StopClass.eESC_NOSTOP, // 271
            StopClass.eESC_NOSTOP, // 272
            StopClass.eESC_NOSTOP, // 273
            StopClass.eESC_NOSTOP, // 274
            StopClass.eESC_NOSTOP, // 275
            StopClass.eESC_NOSTOP, // 276
            StopClass.eESC_NOSTOP, // 277
            StopClass.eESC_NOSTOP, // 278
            StopClass.eESC_NOSTOP, // 279
            StopClass.eESC_STOP, // 280
            StopClass.eESC_STOP, // 281
            StopClass.eESC_NOSTOP, // 282
            StopClass.eESC_NOSTOP, // 283
            StopClass.eESC_NOSTOP, // 284
            StopClass.eESC_NOSTOP, // 285
            StopClass.eESC_NOSTOP, // 286
            StopClass.eESC_NOSTOP, // 287
            StopClass.eESC_NOSTOP, // 288
            StopClass.eESC_NOSTOP, // 289
            StopClass.eESC_NOSTOP, // 290
            StopClass.eESC_NOSTOP, // 291
            StopClass.eESC_NOSTOP, // 292
            StopClass.eESC_NOSTOP, // 293
            StopClass.eESC_NOSTOP, // 294
            StopClass.eESC_NOSTOP, // 295
            StopClass.eESC_NOSTOP, // 296
            StopClass.eESC_NOSTOP, // 297
            StopClass.eESC_NOSTOP, // 298
            StopClass.eESC_NOSTOP, // 299
            StopClass.eESC_NOSTOP, // 300
            StopClass.eESC_NOSTOP, // 301
            StopClass.eESC_NOSTOP, // 302
            StopClass.eESC_NOSTOP, // 303
            StopClass.eESC_NOSTOP, // 304
            StopClass.eESC_NOSTOP, // 305
            StopClass.eESC_NOSTOP, // 306
            StopClass.eESC_NOSTOP, // 307
            StopClass.eESC_NOSTOP, // 308
            StopClass.eESC_NOSTOP, // 309
            StopClass.eESC_NOSTOP, // 310
            StopClass.eESC_NOSTOP, // 311
            StopClass.eESC_NOSTOP, // 312
            StopClass.eESC_NOSTOP, // 313
            StopClass.eESC_NOSTOP, // 314
            StopClass.eESC_NOSTOP, // 315
            StopClass.eESC_NOSTOP, // 316
            StopClass.eESC_NOSTOP, // 317
            StopClass.eESC_NOSTOP, // 318
            StopClass.eESC_NOSTOP, // 319
            StopClass.eESC_NOSTOP, // 320
            StopClass.eESC_NOSTOP, // 321
            StopClass.eESC_NOSTOP, // 322
            StopClass.eESC_NOSTOP, // 323
            StopClass.eESC_NOSTOP, // 324
            StopClass.eESC_NOSTOP, // 325
            StopClass.eESC_NOSTOP, // 326
            StopClass.eESC_NOSTOP, // 327
            StopClass.eESC_NOSTOP, // 328
            StopClass.eESC_NOSTOP, // 329
            StopClass.eESC_NOSTOP, // 330
            StopClass.eESC_NOSTOP, // 331
            StopClass.eESC_NOSTOP, // 332
            StopClass.eESC_NOSTOP, // 333
            StopClass.eESC_NOSTOP, // 334
            StopClass.eESC_NOSTOP, // 335
            StopClass.eESC_NOSTOP, // 336
            StopClass.eESC_NOSTOP, // 337
            StopClass.eESC_NOSTOP, // 338
            StopClass.eESC_NOSTOP, // 339
            StopClass.eESC_NOSTOP, // 340
            StopClass.eESC_NOSTOP, // 341
            StopClass.eESC_NOSTOP, // 342
            StopClass.eESC_NOSTOP, // 343
            StopClass.eESC_NOSTOP, // 344
            StopClass.eESC_NOSTOP, // 345
            StopClass.eESC_NOSTOP, // 346
            StopClass.eESC_NOSTOP, // 347
            StopClass.eESC_NOSTOP, // 348
            StopClass.eESC_NOSTOP, // 349
            StopClass.eESC_NOSTOP, // 350
            StopClass.eESC_NOSTOP, // 351
            StopClass.eESC_NOSTOP, // 352
            StopClass.eESC_NOSTOP, // 353
            StopClass.eESC_NOSTOP, // 354
            StopClass.eESC_NOSTOP, // 355
            StopClass.eESC_NOSTOP, // 356
            StopClass.eESC_NOSTOP, // 357
            StopClass.eESC_NOSTOP, // 358
            StopClass.eESC_NOSTOP, // 359
            StopClass.eESC_NOSTOP, // 360
            StopClass.eESC_NOSTOP, // 361
            StopClass.eESC_NOSTOP, // 362
            StopClass.eESC_NOSTOP, // 363
            StopClass.eESC_NOSTOP, // 364
            StopClass.eESC_NOSTOP, // 365
            StopClass.eESC_NOSTOP, // 366
            StopClass.eESC_NOSTOP, // 367
            StopClass.eESC_NOSTOP, // 368
            StopClass.eESC_NOSTOP, // 369
            StopClass.eESC_NOSTOP, // 370
            StopClass.eESC_NOSTOP, // 371
            StopClass.eESC_NOSTOP, // 372
            StopClass.eESC_NOSTOP, // 373
            StopClass.eESC_NOSTOP, // 374
            StopClass.eESC_NOSTOP, // 375
            StopClass.eESC_NOSTOP, // 376
            StopClass.eESC_NOSTOP, // 377
            StopClass.eESC_NOSTOP, // 378
            StopClass.eESC_NOSTOP, // 379
            StopClass.eESC_NOSTOP, // 380
            StopClass.eESC_NOSTOP, // 381
            StopClass.eESC_NOSTOP, // 382
            StopClass.eESC_NOSTOP, // 383
            StopClass.eESC_NOSTOP, // 384
            StopClass.eESC_NOSTOP, // 385
            StopClass.eESC_NOSTOP, // 386
            StopClass.eESC_NOSTOP, // 387
            StopClass.eESC_NOSTOP, // 388
            StopClass.eESC_NOSTOP, // 389
            StopClass.eESC_NOSTOP, // 390
            StopClass.eESC_NOSTOP, // 391
            StopClass.eESC_NOSTOP, // 392
            StopClass.eESC_NOSTOP, // 393
            StopClass.eESC_NOSTOP, // 394
            StopClass.eESC_NOSTOP, // 395
            StopClass.eESC_NOSTOP, // 396
            StopClass.eESC_NOSTOP, // 397
            StopClass.eESC_NOSTOP, // 398
            StopClass.eESC_NOSTOP, // 399
            StopClass.eESC_NOSTOP, // 400
            StopClass.eESC_NOSTOP, // 401
            StopClass.eESC_NOSTOP, // 402
            StopClass.eESC_NOSTOP, // 403
            StopClass.eESC_NOSTOP, // 404
            StopClass.eESC_NOSTOP, // 405
            StopClass.eESC_NOSTOP, // 406
            StopClass.eESC_NOSTOP, // 407
            StopClass.eESC_NOSTOP, // 408
            StopClass.eESC_NOSTOP, // 409
            StopClass.eESC_NOSTOP, // 410
            StopClass.eESC_NOSTOP, // 411
            StopClass.eESC_NOSTOP, // 412
            StopClass.eESC_NOSTOP, // 413
            StopClass.eESC_NOSTOP, // 414
            StopClass.eESC_NOSTOP, // 415
            StopClass.eESC_NOSTOP, // 416
            StopClass.eESC_NOSTOP, // 417
            StopClass.eESC_NOSTOP, // 418
            StopClass.eESC_NOSTOP, // 419
            StopClass.eESC_FASTSTOP, // 420
            StopClass.eESC_FASTSTOP, // 421
            StopClass.eESC_DEENERGIZE, // 422
            StopClass.eESC_FASTSTOP, // 423
            StopClass.eESC_NOSTOP, // 424
            StopClass.eESC_NOSTOP, // 425
            StopClass.eESC_NOSTOP, // 426
            StopClass.eESC_NOSTOP, // 427
            StopClass.eESC_NOSTOP, // 428
            StopClass.eESC_NOSTOP, // 429
            StopClass.eESC_NOSTOP, // 430
            StopClass.eESC_NOSTOP, // 431
            StopClass.eESC_NOSTOP, // 432
            StopClass.eESC_NOSTOP, // 433
            StopClass.eESC_NOSTOP, // 434
            StopClass.eESC_NOSTOP, // 435
            StopClass.eESC_NOSTOP, // 436
            StopClass.eESC_NOSTOP, // 437
            StopClass.eESC_NOSTOP, // 438
            StopClass.eESC_NOSTOP, // 439
            StopClass.eESC_NOSTOP, // 440
            StopClass.eESC_NOSTOP, // 441
            StopClass.eESC_NOSTOP, // 442
            StopClass.eESC_NOSTOP, // 443
            StopClass.eESC_NOSTOP, // 444
            StopClass.eESC_NOSTOP, // 445
            StopClass.eESC_NOSTOP, // 446
            StopClass.eESC_NOSTOP, // 447
            StopClass.eESC_NOSTOP, // 448
            StopClass.eESC_NOSTOP, // 449
            StopClass.eESC_NOSTOP, // 450
            StopClass.eESC_NOSTOP, // 451
            StopClass.eESC_NOSTOP, // 452
            StopClass.eESC_NOSTOP, // 453
            StopClass.eESC_NOSTOP, // 454
            StopClass.eESC_NOSTOP, // 455
            StopClass.eESC_NOSTOP, // 456
            StopClass.eESC_NOSTOP, // 457
            StopClass.eESC_NOSTOP, // 458
            StopClass.eESC_NOSTOP, // 459
            StopClass.eESC_NOSTOP, // 460
            StopClass.eESC_NOSTOP, // 461
            StopClass.eESC_NOSTOP, // 462
            StopClass.eESC_NOSTOP, // 463
            StopClass.eESC_NOSTOP, // 464
            StopClass.eESC_NOSTOP, // 465
            StopClass.eESC_NOSTOP, // 466
            StopClass.eESC_NOSTOP, // 467
            StopClass.eESC_NOSTOP, // 468
            StopClass.eESC_NOSTOP, // 469
            StopClass.eESC_NOSTOP, // 470
            StopClass.eESC_NOSTOP, // 471
            StopClass.eESC_NOSTOP, // 472
            StopClass.eESC_NOSTOP, // 473
            StopClass.eESC_NOSTOP, // 474
            StopClass.eESC_STOP, // 475
            StopClass.eESC_STOP, // 476
            StopClass.eESC_NOSTOP, // 477
            StopClass.eESC_NOSTOP, // 478
            StopClass.eESC_NOSTOP, // 479
            StopClass.eESC_NOSTOP, // 480
            StopClass.eESC_NOSTOP, // 481
            StopClass.eESC_NOSTOP, // 482
            StopClass.eESC_NOSTOP, // 483
            StopClass.eESC_NOSTOP, // 484
            StopClass.eESC_NOSTOP, // 485
            StopClass.eESC_NOSTOP, // 486
            StopClass.eESC_NOSTOP, // 487
            StopClass.eESC_NOSTOP, // 488
            StopClass.eESC_NOSTOP, // 489
            StopClass.eESC_NOSTOP, // 490
            StopClass.eESC_NOSTOP, // 491
            StopClass.eESC_NOSTOP, // 492
            StopClass.eESC_NOSTOP, // 493
            StopClass.eESC_NOSTOP, // 494
            StopClass.eESC_NOSTOP, // 495
            StopClass.eESC_NOSTOP, // 496
            StopClass.eESC_NOSTOP, // 497
            StopClass.eESC_NOSTOP, // 498
            StopClass.eESC_NOSTOP, // 499
            StopClass.eESC_STOP, // 500
            StopClass.eESC_STOP, // 501
            StopClass.eESC_NOSTOP, // 502
            StopClass.eESC_NOSTOP, // 503
            StopClass.eESC_NOSTOP, // 504
            StopClass.eESC_NOSTOP, // 505
            StopClass.eESC_NOSTOP, // 506
            StopClass.eESC_NOSTOP, // 507
            StopClass.eESC_NOSTOP, // 508
            StopClass.eESC_NOSTOP, // 509
            StopClass.eESC_STOP, // 510
            StopClass.eESC_STOP, // 511
            StopClass.eESC_STOP, // 512
            StopClass.eESC_STOP, // 513
            StopClass.eESC_STOP, // 514
            StopClass.eESC_STOP, // 515
            StopClass.eESC_STOP, // 516
            StopClass.eESC_STOP, // 517
            StopClass.eESC_STOP, // 518
            StopClass.eESC_STOP, // 519
            StopClass.eESC_STOP, // 520
            StopClass.eESC_NOSTOP, // 521
            StopClass.eESC_NOSTOP, // 522
            StopClass.eESC_NOSTOP, // 523
            StopClass.eESC_NOSTOP, // 524
            StopClass.eESC_NOSTOP, // 525
            StopClass.eESC_NOSTOP, // 526
            StopClass.eESC_NOSTOP, // 527
            StopClass.eESC_NOSTOP, // 528
            StopClass.eESC_NOSTOP, // 529
            StopClass.eESC_NOSTOP, // 530
            StopClass.eESC_NOSTOP, // 531
            StopClass.eESC_NOSTOP, // 532
            StopClass.eESC_NOSTOP, // 533
            StopClass.eESC_NOSTOP, // 534
            StopClass.eESC_NOSTOP, // 535
            StopClass.eESC_NOSTOP, // 536
            StopClass.eESC_NOSTOP, // 537
            StopClass.eESC_NOSTOP, // 538
            StopClass.eESC_NOSTOP, // 539
            StopClass.eESC_NOSTOP, // 540
            StopClass.eESC_NOSTOP, // 541
            StopClass.eESC_NOSTOP, // 542
            StopClass.eESC_NOSTOP, // 543
            StopClass.eESC_NOSTOP, // 544
            StopClass.eESC_NOSTOP, // 545
            StopClass.eESC_NOSTOP, // 546
            StopClass.eESC_NOSTOP, // 547
            StopClass.eESC_NOSTOP, // 548
            StopClass.eESC_NOSTOP, // 549
            StopClass.eESC_NOSTOP, // 550
            StopClass.eESC_NOSTOP, // 551
            StopClass.eESC_NOSTOP, // 552
            StopClass.eESC_NOSTOP, // 553
            StopClass.eESC_NOSTOP, // 554
            StopClass.eESC_NOSTOP, // 555
            StopClass.eESC_NOSTOP, // 556
            StopClass.eESC_NOSTOP, // 557
            StopClass.eESC_NOSTOP, // 558
            StopClass.eESC_NOSTOP, // 559
            StopClass.eESC_NOSTOP, // 560
            StopClass.eESC_NOSTOP, // 561
            StopClass.eESC_NOSTOP, // 562
            StopClass.eESC_NOSTOP, // 563
            StopClass.eESC_NOSTOP, // 564
            StopClass.eESC_NOSTOP, // 565
            StopClass.eESC_NOSTOP, // 566
            StopClass.eESC_NOSTOP, // 567
            StopClass.eESC_NOSTOP, // 568
            StopClass.eESC_NOSTOP, // 569
            StopClass.eESC_NOSTOP, // 570
            StopClass.eESC_NOSTOP, // 571
            StopClass.eESC_NOSTOP, // 572
            StopClass.eESC_NOSTOP, // 573
            StopClass.eESC_NOSTOP, // 574
            StopClass.eESC_NOSTOP, // 575
            StopClass.eESC_NOSTOP, // 576
            StopClass.eESC_NOSTOP, // 577
            StopClass.eESC_NOSTOP, // 578
            StopClass.eESC_NOSTOP, // 579
            StopClass.eESC_FASTSTOP, // 580
            StopClass.eESC_NOSTOP, // 581
            StopClass.eESC_STOP, // 582
            StopClass.eESC_STOP, // 583
            StopClass.eESC_STOP, // 584
            StopClass.eESC_NOSTOP, // 585
            StopClass.eESC_NOSTOP, // 586
            StopClass.eESC_STOP, // 587
            StopClass.eESC_STOP, // 588
            StopClass.eESC_FASTSTOP, // 589
            StopClass.eESC_STOP, // 590
            StopClass.eESC_STOP, // 591
            StopClass.eESC_STOP, // 592
            StopClass.eESC_STOP, // 593
            StopClass.eESC_STOP, // 594
            StopClass.eESC_STOP, // 595
            StopClass.eESC_NOSTOP, // 596
            StopClass.eESC_STOP, // 597
            StopClass.eESC_NOSTOP, // 598
            StopClass.eESC_STOP, // 599
            StopClass.eESC_NOSTOP, // 600
            StopClass.eESC_STOP, // 601
            StopClass.eESC_NOSTOP, // 602
            StopClass.eESC_NOSTOP, // 603
            StopClass.eESC_STOP, // 604
            StopClass.eESC_STOP, // 605
            StopClass.eESC_STOP, // 606
            StopClass.eESC_STOP, // 607
            StopClass.eESC_STOP, // 608
            StopClass.eESC_STOP, // 609
            StopClass.eESC_NOSTOP, // 610
            StopClass.eESC_NOSTOP, // 611
            StopClass.eESC_NOSTOP, // 612
            StopClass.eESC_NOSTOP, // 613
            StopClass.eESC_NOSTOP, // 614
            StopClass.eESC_NOSTOP, // 615
            StopClass.eESC_NOSTOP, // 616
            StopClass.eESC_NOSTOP, // 617
            StopClass.eESC_NOSTOP, // 618
            StopClass.eESC_NOSTOP, // 619
            StopClass.eESC_NOSTOP, // 620
            StopClass.eESC_NOSTOP, // 621
            StopClass.eESC_NOSTOP, // 622
            StopClass.eESC_NOSTOP, // 623
            StopClass.eESC_NOSTOP, // 624
            StopClass.eESC_NOSTOP, // 625
            StopClass.eESC_NOSTOP, // 626
            StopClass.eESC_NOSTOP, // 627
            StopClass.eESC_NOSTOP, // 628
            StopClass.eESC_NOSTOP, // 629
            StopClass.eESC_NOSTOP, // 630
            StopClass.eESC_NOSTOP, // 631
            StopClass.eESC_NOSTOP, // 632
            StopClass.eESC_NOSTOP, // 633
            StopClass.eESC_NOSTOP, // 634
            StopClass.eESC_NOSTOP, // 635
            StopClass.eESC_NOSTOP, // 636
            StopClass.eESC_NOSTOP, // 637
            StopClass.eESC_NOSTOP, // 638
            StopClass.eESC_NOSTOP, // 639
            StopClass.eESC_NOSTOP, // 640
            StopClass.eESC_NOSTOP, // 641
            StopClass.eESC_FASTSTOP, // 642
            StopClass.eESC_STOP, // 643
            StopClass.eESC_NOSTOP, // 644
            StopClass.eESC_NOSTOP, // 645
            StopClass.eESC_NOSTOP, // 646
            StopClass.eESC_NOSTOP, // 647
            StopClass.eESC_STOP, // 648
            StopClass.eESC_NOSTOP, // 649
            StopClass.eESC_NOSTOP, // 650
            StopClass.eESC_NOSTOP, // 651
            StopClass.eESC_NOSTOP, // 652
            StopClass.eESC_NOSTOP, // 653
            StopClass.eESC_NOSTOP, // 654
            StopClass.eESC_NOSTOP, // 655
            StopClass.eESC_NOSTOP, // 656
            StopClass.eESC_NOSTOP, // 657
            StopClass.eESC_NOSTOP, // 658
            StopClass.eESC_NOSTOP, // 659
            StopClass.eESC_NOSTOP, // 660
            StopClass.eESC_NOSTOP, // 661
            StopClass.eESC_NOSTOP, // 662
            StopClass.eESC_NOSTOP, // 663
            StopClass.eESC_NOSTOP, // 664
            StopClass.eESC_NOSTOP, // 665
            StopClass.eESC_NOSTOP, // 666
            StopClass.eESC_NOSTOP, // 667
            StopClass.eESC_NOSTOP, // 668
            StopClass.eESC_NOSTOP, // 669
            StopClass.eESC_NOSTOP, // 670
            StopClass.eESC_NOSTOP, // 671
            StopClass.eESC_NOSTOP, // 672
            StopClass.eESC_NOSTOP, // 673
            StopClass.eESC_NOSTOP, // 674
            StopClass.eESC_NOSTOP, // 675
            StopClass.eESC_NOSTOP, // 676
            StopClass.eESC_NOSTOP, // 677
            StopClass.eESC_NOSTOP, // 678
            StopClass.eESC_NOSTOP, // 679
            StopClass.eESC_NOSTOP, // 680
            StopClass.eESC_NOSTOP, // 681
            StopClass.eESC_NOSTOP, // 682
            StopClass.eESC_NOSTOP, // 683
            StopClass.eESC_NOSTOP, // 684
            StopClass.eESC_NOSTOP, // 685
            StopClass.eESC_NOSTOP, // 686
            StopClass.eESC_NOSTOP, // 687
            StopClass.eESC_NOSTOP, // 688
            StopClass.eESC_NOSTOP, // 689
            StopClass.eESC_NOSTOP, // 690
            StopClass.eESC_NOSTOP, // 691
            StopClass.eESC_NOSTOP, // 692
            StopClass.eESC_NOSTOP, // 693
            StopClass.eESC_NOSTOP, // 694
            StopClass.eESC_NOSTOP, // 695
            StopClass.eESC_NOSTOP, // 696
            StopClass.eESC_NOSTOP, // 697
            StopClass.eESC_NOSTOP, // 698
            StopClass.eESC_NOSTOP, // 699
            StopClass.eESC_STOP, // 700
            StopClass.eESC_STOP, // 701
            StopClass.eESC_STOP, // 702
            StopClass.eESC_STOP, // 703
            StopClass.eESC_STOP, // 704
            StopClass.eESC_NOSTOP, // 705 
            StopClass.eESC_NOSTOP, // 706 
            StopClass.eESC_NOSTOP, // 707
            StopClass.eESC_NOSTOP, // 708
            StopClass.eESC_NOSTOP, // 709
            StopClass.eESC_NOSTOP, // 710
            StopClass.eESC_NOSTOP, // 711
            StopClass.eESC_NOSTOP, // 712
            StopClass.eESC_NOSTOP, // 713
            StopClass.eESC_NOSTOP, // 714
            StopClass.eESC_NOSTOP, // 715
            StopClass.eESC_NOSTOP, // 716
            StopClass.eESC_NOSTOP, // 717
            StopClass.eESC_NOSTOP, // 718
            StopClass.eESC_NOSTOP, // 719
            StopClass.eESC_NOSTOP, // 720
            StopClass.eESC_NOSTOP, // 721
            StopClass.eESC_NOSTOP, // 722
            StopClass.eESC_NOSTOP, // 723
            StopClass.eESC_NOSTOP, // 724
            StopClass.eESC_NOSTOP, // 725
            StopClass.eESC_NOSTOP, // 726
            StopClass.eESC_NOSTOP, // 727
            StopClass.eESC_NOSTOP, // 728
            StopClass.eESC_NOSTOP, // 729
            StopClass.eESC_NOSTOP, // 730
            StopClass.eESC_NOSTOP, // 731
            StopClass.eESC_NOSTOP, // 732
            StopClass.eESC_NOSTOP, // 733
            StopClass.eESC_NOSTOP, // 734
            StopClass.eESC_NOSTOP, // 735
            StopClass.eESC_NOSTOP, // 736
            StopClass.eESC_NOSTOP, // 737
            StopClass.eESC_NOSTOP, // 738
            StopClass.eESC_NOSTOP, // 739
            StopClass.eESC_NOSTOP, // 740
            StopClass.eESC_NOSTOP, // 741
            StopClass.eESC_NOSTOP, // 742
            StopClass.eESC_NOSTOP, // 743
            StopClass.eESC_NOSTOP, // 744
            StopClass.eESC_NOSTOP, // 745
            StopClass.eESC_NOSTOP, // 746
            StopClass.eESC_NOSTOP, // 747
            StopClass.eESC_NOSTOP, // 748
            StopClass.eESC_NOSTOP, // 749
            StopClass.eESC_NOSTOP, // 750
            StopClass.eESC_NOSTOP, // 751
            StopClass.eESC_NOSTOP, // 752
            StopClass.eESC_NOSTOP, // 753
            StopClass.eESC_NOSTOP, // 754
            StopClass.eESC_NOSTOP, // 755
            StopClass.eESC_NOSTOP, // 756
            StopClass.eESC_NOSTOP, // 757
            StopClass.eESC_NOSTOP, // 758
            StopClass.eESC_NOSTOP, // 759
            StopClass.eESC_NOSTOP, // 760
            StopClass.eESC_NOSTOP, // 761
            StopClass.eESC_STOP, // 762
            StopClass.eESC_STOP, // 763
            StopClass.eESC_NOSTOP, // 764
            StopClass.eESC_NOSTOP, // 765
            StopClass.eESC_NOSTOP, // 766
            StopClass.eESC_NOSTOP, // 767
            StopClass.eESC_NOSTOP, // 768
            StopClass.eESC_NOSTOP, // 769
            StopClass.eESC_NOSTOP, // 770
            StopClass.eESC_NOSTOP, // 771
            StopClass.eESC_STOP, // 772
            StopClass.eESC_STOP, // 773
            StopClass.eESC_STOP, // 774
            StopClass.eESC_STOP, // 775
            StopClass.eESC_STOP, // 776
            StopClass.eESC_STOP, // 777
            StopClass.eESC_STOP, // 778
            StopClass.eESC_STOP, // 779
            StopClass.eESC_STOP, // 780
            StopClass.eESC_STOP, // 781
            StopClass.eESC_NOSTOP, // 782
            StopClass.eESC_NOSTOP, // 783
            StopClass.eESC_NOSTOP, // 784
            StopClass.eESC_NOSTOP, // 785
            StopClass.eESC_NOSTOP, // 786
            StopClass.eESC_NOSTOP, // 787
            StopClass.eESC_NOSTOP, // 788
            StopClass.eESC_NOSTOP, // 789
            StopClass.eESC_NOSTOP, // 790
            StopClass.eESC_NOSTOP, // 791
            StopClass.eESC_NOSTOP, // 792
            StopClass.eESC_NOSTOP, // 793
            StopClass.eESC_NOSTOP, // 794
            StopClass.eESC_NOSTOP, // 795
            StopClass.eESC_NOSTOP, // 796
            StopClass.eESC_NOSTOP, // 797
            StopClass.eESC_NOSTOP, // 798
            StopClass.eESC_NOSTOP, // 799
            StopClass.eESC_STOP, // 800
            StopClass.eESC_STOP, // 801
            StopClass.eESC_STOP, // 802
            StopClass.eESC_STOP, // 803
            StopClass.eESC_STOP, // 804
            StopClass.eESC_STOP,// 805
            StopClass.eESC_NOSTOP,// 806
            StopClass.eESC_STOP,// 807
            StopClass.eESC_STOP,// 808
            StopClass.eESC_STOP,// 809
            StopClass.eESC_STOP,// 810
            StopClass.eESC_STOP,// 811
            StopClass.eESC_STOP,// 812
            StopClass.eESC_STOP,// 813
            StopClass.eESC_STOP,// 814
            StopClass.eESC_STOP,// 815
            StopClass.eESC_STOP,// 816
            StopClass.eESC_STOP,// 817
            StopClass.eESC_STOP,// 818
            StopClass.eESC_STOP,// 819
            StopClass.eESC_STOP,// 820
            StopClass.eESC_STOP,// 821
            StopClass.eESC_STOP,// 822
            StopClass.eESC_STOP,// 823
            StopClass.eESC_STOP,// 824
            StopClass.eESC_STOP,// 825
            StopClass.eESC_STOP,// 826
            StopClass.eESC_STOP,// 827
            StopClass.eESC_STOP,// 828
            StopClass.eESC_STOP,// 829
            StopClass.eESC_STOP,// 830
            StopClass.eESC_STOP,// 831
            StopClass.eESC_STOP,// 832
            StopClass.eESC_STOP,// 833
            StopClass.eESC_STOP,// 834
            StopClass.eESC_STOP,// 835
            StopClass.eESC_STOP,// 836
            StopClass.eESC_STOP,// 837
            StopClass.eESC_STOP,// 838
            StopClass.eESC_STOP,// 839
            StopClass.eESC_NOSTOP, // 840
            StopClass.eESC_NOSTOP, // 841
            StopClass.eESC_NOSTOP, // 842
            StopClass.eESC_NOSTOP, // 843
            StopClass.eESC_NOSTOP, // 844
            StopClass.eESC_NOSTOP, // 845
            StopClass.eESC_NOSTOP, // 846
            StopClass.eESC_NOSTOP, // 847
            StopClass.eESC_NOSTOP, // 848
            StopClass.eESC_NOSTOP, // 849
            StopClass.eESC_NOSTOP, // 850
            StopClass.eESC_NOSTOP, // 851
            StopClass.eESC_NOSTOP, // 852
            StopClass.eESC_NOSTOP, // 853
            StopClass.eESC_NOSTOP, // 854
            StopClass.eESC_NOSTOP, // 855
            StopClass.eESC_NOSTOP, // 856
            StopClass.eESC_NOSTOP, // 857
            StopClass.eESC_NOSTOP, // 858
            StopClass.eESC_NOSTOP, // 859
            StopClass.eESC_NOSTOP, // 860
            StopClass.eESC_NOSTOP, // 861
            StopClass.eESC_NOSTOP, // 862
            StopClass.eESC_NOSTOP, // 863
            StopClass.eESC_NOSTOP, // 864
            StopClass.eESC_NOSTOP, // 865
            StopClass.eESC_NOSTOP, // 866
            StopClass.eESC_NOSTOP, // 867
            StopClass.eESC_NOSTOP, // 868
            StopClass.eESC_NOSTOP, // 869
            StopClass.eESC_NOSTOP, // 870
            StopClass.eESC_NOSTOP, // 871
            StopClass.eESC_NOSTOP, // 872
            StopClass.eESC_NOSTOP, // 873
            StopClass.eESC_NOSTOP, // 874
            StopClass.eESC_NOSTOP, // 875
            StopClass.eESC_NOSTOP, // 876
            StopClass.eESC_NOSTOP, // 877
            StopClass.eESC_NOSTOP, // 878
            StopClass.eESC_NOSTOP, // 879
            StopClass.eESC_NOSTOP, // 880
            StopClass.eESC_NOSTOP, // 881
            StopClass.eESC_NOSTOP, // 882
            StopClass.eESC_NOSTOP, // 883
            StopClass.eESC_NOSTOP, // 884
            StopClass.eESC_NOSTOP, // 885
            StopClass.eESC_NOSTOP, // 886
            StopClass.eESC_NOSTOP, // 887
            StopClass.eESC_NOSTOP, // 888
            StopClass.eESC_NOSTOP, // 889
            StopClass.eESC_NOSTOP, // 890
            StopClass.eESC_NOSTOP, // 891
            StopClass.eESC_NOSTOP, // 892
            StopClass.eESC_NOSTOP, // 893
            StopClass.eESC_NOSTOP, // 894
            StopClass.eESC_NOSTOP, // 895
            StopClass.eESC_NOSTOP, // 896
            StopClass.eESC_NOSTOP, // 897
            StopClass.eESC_NOSTOP, // 898
            StopClass.eESC_NOSTOP, // 899
            StopClass.eESC_NOSTOP, // 900
            StopClass.eESC_NOSTOP, // 901
            StopClass.eESC_NOSTOP, // 902
            StopClass.eESC_NOSTOP, // 903
            StopClass.eESC_NOSTOP, // 904
            StopClass.eESC_NOSTOP, // 905
            StopClass.eESC_NOSTOP, // 906
            StopClass.eESC_NOSTOP, // 907
            StopClass.eESC_NOSTOP, // 908
            StopClass.eESC_NOSTOP, // 909
            StopClass.eESC_NOSTOP, // 910
            StopClass.eESC_NOSTOP, // 911
            StopClass.eESC_NOSTOP, // 912
            StopClass.eESC_NOSTOP, // 913
            StopClass.eESC_NOSTOP, // 914
            StopClass.eESC_NOSTOP, // 915
            StopClass.eESC_NOSTOP, // 916
            StopClass.eESC_NOSTOP, // 917
            StopClass.eESC_NOSTOP, // 918
            StopClass.eESC_NOSTOP, // 919
            StopClass.eESC_NOSTOP, // 920
            StopClass.eESC_NOSTOP, // 921
            StopClass.eESC_NOSTOP, // 922
            StopClass.eESC_NOSTOP, // 923
            StopClass.eESC_NOSTOP, // 924
            StopClass.eESC_NOSTOP, // 925
            StopClass.eESC_NOSTOP, // 926
            StopClass.eESC_NOSTOP, // 927
            StopClass.eESC_NOSTOP, // 928
            StopClass.eESC_NOSTOP, // 929
            StopClass.eESC_NOSTOP, // 930
            StopClass.eESC_NOSTOP, // 931
            StopClass.eESC_NOSTOP, // 932
            StopClass.eESC_NOSTOP, // 933
            StopClass.eESC_NOSTOP, // 934
            StopClass.eESC_NOSTOP, // 935
            StopClass.eESC_NOSTOP, // 936
            StopClass.eESC_NOSTOP, // 937
            StopClass.eESC_NOSTOP, // 938
            StopClass.eESC_NOSTOP, // 939
            StopClass.eESC_NOSTOP, // 940
            StopClass.eESC_NOSTOP, // 941
            StopClass.eESC_NOSTOP, // 942
            StopClass.eESC_NOSTOP, // 943
            StopClass.eESC_NOSTOP, // 944
            StopClass.eESC_NOSTOP, // 945
            StopClass.eESC_NOSTOP, // 946
            StopClass.eESC_NOSTOP, // 947
            StopClass.eESC_NOSTOP, // 948
            StopClass.eESC_NOSTOP, // 949
            StopClass.eESC_NOSTOP, // 950
            StopClass.eESC_NOSTOP, // 951
            StopClass.eESC_NOSTOP, // 952
            StopClass.eESC_NOSTOP, // 953
            StopClass.eESC_NOSTOP, // 954
            StopClass.eESC_NOSTOP, // 955
            StopClass.eESC_NOSTOP, // 956
            StopClass.eESC_NOSTOP, // 957
            StopClass.eESC_NOSTOP, // 958
            StopClass.eESC_NOSTOP, // 959
            StopClass.eESC_NOSTOP, // 960
            StopClass.eESC_NOSTOP, // 961
            StopClass.eESC_NOSTOP, // 962
            StopClass.eESC_NOSTOP, // 963
            StopClass.eESC_NOSTOP, // 964
            StopClass.eESC_NOSTOP, // 965
            StopClass.eESC_NOSTOP, // 966
            StopClass.eESC_NOSTOP, // 967
            StopClass.eESC_NOSTOP, // 968
            StopClass.eESC_NOSTOP, // 969
            StopClass.eESC_NOSTOP, // 970
            StopClass.eESC_NOSTOP, // 971
            StopClass.eESC_NOSTOP, // 972
            StopClass.eESC_NOSTOP, // 973
            StopClass.eESC_NOSTOP, // 974
            StopClass.eESC_NOSTOP, // 975
            StopClass.eESC_NOSTOP, // 976
            StopClass.eESC_NOSTOP, // 977
            StopClass.eESC_NOSTOP, // 978
            StopClass.eESC_NOSTOP, // 979
            StopClass.eESC_NOSTOP, // 980
            StopClass.eESC_NOSTOP, // 981
            StopClass.eESC_NOSTOP, // 982
            StopClass.eESC_NOSTOP, // 983
            StopClass.eESC_NOSTOP, // 984
            StopClass.eESC_NOSTOP, // 985
            StopClass.eESC_NOSTOP, // 986
            StopClass.eESC_NOSTOP, // 987
            StopClass.eESC_NOSTOP, // 988
            StopClass.eESC_NOSTOP, // 989
            StopClass.eESC_NOSTOP, // 990
            StopClass.eESC_NOSTOP, // 991
            StopClass.eESC_NOSTOP, // 992
            StopClass.eESC_NOSTOP, // 993
            StopClass.eESC_NOSTOP, // 994
            StopClass.eESC_NOSTOP, // 995
            StopClass.eESC_NOSTOP, // 996
            StopClass.eESC_NOSTOP, // 997
            StopClass.eESC_NOSTOP, // 998
            StopClass.eESC_NOSTOP, // 999
            StopClass.eESC_NOSTOP, // 1000
            StopClass.eESC_NOSTOP, // 1001
            StopClass.eESC_NOSTOP, // 1002
            StopClass.eESC_NOSTOP, // 1003
            StopClass.eESC_NOSTOP, // 1004
            StopClass.eESC_NOSTOP, // 1005
            StopClass.eESC_NOSTOP, // 1006
            StopClass.eESC_NOSTOP, // 1007
            StopClass.eESC_NOSTOP, // 1008
            StopClass.eESC_NOSTOP, // 1009
            StopClass.eESC_NOSTOP, // 1010
            StopClass.eESC_NOSTOP, // 1011
            StopClass.eESC_NOSTOP, // 1012
            StopClass.eESC_NOSTOP, // 1013
            StopClass.eESC_NOSTOP, // 1014
            StopClass.eESC_NOSTOP, // 1015
            StopClass.eESC_NOSTOP, // 1016
            StopClass.eESC_NOSTOP, // 1017
            StopClass.eESC_NOSTOP, // 1018
            StopClass.eESC_NOSTOP, // 1019
            StopClass.eESC_NOSTOP, // 1020
            StopClass.eESC_NOSTOP, // 1021
            StopClass.eESC_NOSTOP, // 1022
            StopClass.eESC_NOSTOP, // 1023
            StopClass.eESC_NOSTOP, // 1024
            StopClass.eESC_NOSTOP, // 1025
            StopClass.eESC_NOSTOP, // 1026
            StopClass.eESC_NOSTOP, // 1027
            StopClass.eESC_NOSTOP, // 1028
            StopClass.eESC_NOSTOP, // 1029
            StopClass.eESC_NOSTOP, // 1030
            StopClass.eESC_NOSTOP, // 1031
            StopClass.eESC_NOSTOP, // 1032
            StopClass.eESC_NOSTOP, // 1033
            StopClass.eESC_NOSTOP, // 1034
            StopClass.eESC_NOSTOP, // 1035
            StopClass.eESC_NOSTOP, // 1036
            StopClass.eESC_NOSTOP, // 1037
            StopClass.eESC_NOSTOP, // 1038
            StopClass.eESC_NOSTOP, // 1039
            StopClass.eESC_NOSTOP, // 1040
            StopClass.eESC_NOSTOP, // 1041
            StopClass.eESC_NOSTOP, // 1042
            StopClass.eESC_NOSTOP, // 1043
            StopClass.eESC_NOSTOP, // 1044
            StopClass.eESC_NOSTOP, // 1045
            StopClass.eESC_NOSTOP, // 1046
            StopClass.eESC_NOSTOP, // 1047
            StopClass.eESC_NOSTOP, // 1048
            StopClass.eESC_NOSTOP, // 1049
            StopClass.eESC_NOSTOP, // 1050
            StopClass.eESC_NOSTOP, // 1051
            StopClass.eESC_NOSTOP, // 1052
            StopClass.eESC_NOSTOP, // 1053
            StopClass.eESC_NOSTOP, // 1054
            StopClass.eESC_NOSTOP, // 1055
            StopClass.eESC_NOSTOP, // 1056
            StopClass.eESC_NOSTOP, // 1057
            StopClass.eESC_NOSTOP, // 1058
            StopClass.eESC_NOSTOP, // 1059
            StopClass.eESC_NOSTOP, // 1060
            StopClass.eESC_NOSTOP, // 1061
            StopClass.eESC_NOSTOP, // 1062
            StopClass.eESC_NOSTOP, // 1063
            StopClass.eESC_NOSTOP, // 1064
            StopClass.eESC_NOSTOP, // 1065
            StopClass.eESC_NOSTOP, // 1066
            StopClass.eESC_NOSTOP, // 1067
            StopClass.eESC_NOSTOP, // 1068
            StopClass.eESC_NOSTOP, // 1069
            StopClass.eESC_NOSTOP, // 1070
            StopClass.eESC_NOSTOP, // 1071
            StopClass.eESC_NOSTOP, // 1072
            StopClass.eESC_NOSTOP, // 1073
            StopClass.eESC_NOSTOP, // 1074
            StopClass.eESC_NOSTOP, // 1075
            StopClass.eESC_NOSTOP, // 1076
            StopClass.eESC_NOSTOP, // 1077
            StopClass.eESC_NOSTOP, // 1078
            StopClass.eESC_NOSTOP, // 1079
            StopClass.eESC_NOSTOP, // 1080
            StopClass.eESC_NOSTOP, // 1081
            StopClass.eESC_NOSTOP, // 1082
            StopClass.eESC_NOSTOP, // 1083
            StopClass.eESC_NOSTOP, // 1084
            StopClass.eESC_NOSTOP, // 1085
            StopClass.eESC_NOSTOP, // 1086
            StopClass.eESC_NOSTOP, // 1087
            StopClass.eESC_NOSTOP, // 1088
            StopClass.eESC_NOSTOP, // 1089
            StopClass.eESC_NOSTOP, // 1090
            StopClass.eESC_NOSTOP, // 1091
            StopClass.eESC_NOSTOP, // 1092
            StopClass.eESC_NOSTOP, // 1093
            StopClass.eESC_NOSTOP, // 1094
            StopClass.eESC_NOSTOP, // 1095
            StopClass.eESC_NOSTOP, // 1096
            StopClass.eESC_NOSTOP, // 1097
            StopClass.eESC_NOSTOP, // 1098
            StopClass.eESC_NOSTOP, // 1099
            StopClass.eESC_NOSTOP, // 1100
            StopClass.eESC_NOSTOP, // 1101
            StopClass.eESC_NOSTOP, // 1102
            StopClass.eESC_NOSTOP, // 1103
            StopClass.eESC_NOSTOP, // 1104
            StopClass.eESC_NOSTOP, // 1105
            StopClass.eESC_NOSTOP, // 1106
            StopClass.eESC_NOSTOP, // 1107
            StopClass.eESC_NOSTOP, // 1108
            StopClass.eESC_NOSTOP, // 1109
            StopClass.eESC_NOSTOP, // 1110
            StopClass.eESC_NOSTOP, // 1111
            StopClass.eESC_NOSTOP, // 1112
            StopClass.eESC_NOSTOP, // 1113
            StopClass.eESC_NOSTOP, // 1114
            StopClass.eESC_NOSTOP, // 1115
            StopClass.eESC_NOSTOP, // 1116
            StopClass.eESC_NOSTOP, // 1117
            StopClass.eESC_NOSTOP, // 1118
            StopClass.eESC_NOSTOP, // 1119
            StopClass.eESC_NOSTOP, // 1120
            StopClass.eESC_NOSTOP, // 1121
            StopClass.eESC_NOSTOP, // 1122
            StopClass.eESC_NOSTOP, // 1123
            StopClass.eESC_NOSTOP, // 1124
            StopClass.eESC_NOSTOP, // 1125
            StopClass.eESC_NOSTOP, // 1126
            StopClass.eESC_NOSTOP, // 1127
            StopClass.eESC_NOSTOP, // 1128
            StopClass.eESC_NOSTOP, // 1129
            StopClass.eESC_NOSTOP, // 1130
            StopClass.eESC_NOSTOP, // 1131
            StopClass.eESC_NOSTOP, // 1132
            StopClass.eESC_NOSTOP, // 1133
            StopClass.eESC_NOSTOP, // 1134
            StopClass.eESC_NOSTOP, // 1135
            StopClass.eESC_NOSTOP, // 1136
            StopClass.eESC_NOSTOP, // 1137
            StopClass.eESC_NOSTOP, // 1138
            StopClass.eESC_NOSTOP, // 1139
            StopClass.eESC_NOSTOP, // 1140
            StopClass.eESC_NOSTOP, // 1141
            StopClass.eESC_NOSTOP, // 1142
            StopClass.eESC_NOSTOP, // 1143
            StopClass.eESC_NOSTOP, // 1144
            StopClass.eESC_NOSTOP, // 1145
            StopClass.eESC_NOSTOP, // 1146
            StopClass.eESC_NOSTOP, // 1147
            StopClass.eESC_NOSTOP, // 1148
            StopClass.eESC_NOSTOP, // 1149
            StopClass.eESC_NOSTOP, // 1150
            StopClass.eESC_NOSTOP, // 1151
            StopClass.eESC_NOSTOP, // 1152
            StopClass.eESC_NOSTOP, // 1153
            StopClass.eESC_NOSTOP, // 1154
            StopClass.eESC_NOSTOP, // 1155
            StopClass.eESC_NOSTOP, // 1156
            StopClass.eESC_NOSTOP, // 1157
            StopClass.eESC_NOSTOP, // 1158
            StopClass.eESC_NOSTOP, // 1159
            StopClass.eESC_NOSTOP, // 1160
            StopClass.eESC_NOSTOP, // 1161
            StopClass.eESC_NOSTOP, // 1162
            StopClass.eESC_NOSTOP, // 1163
            StopClass.eESC_NOSTOP, // 1164
            StopClass.eESC_NOSTOP, // 1165
            StopClass.eESC_NOSTOP, // 1166
            StopClass.eESC_NOSTOP, // 1167
            StopClass.eESC_NOSTOP, // 1168
            StopClass.eESC_NOSTOP, // 1169
            StopClass.eESC_NOSTOP, // 1170
            StopClass.eESC_NOSTOP, // 1171
            StopClass.eESC_NOSTOP, // 1172
            StopClass.eESC_NOSTOP, // 1173
            StopClass.eESC_NOSTOP, // 1174
            StopClass.eESC_NOSTOP, // 1175
            StopClass.eESC_NOSTOP, // 1176
            StopClass.eESC_NOSTOP, // 1177
            StopClass.eESC_NOSTOP, // 1178
            StopClass.eESC_NOSTOP, // 1179
            StopClass.eESC_NOSTOP, // 1180
            StopClass.eESC_NOSTOP, // 1181
            StopClass.eESC_NOSTOP, // 1182
            StopClass.eESC_NOSTOP, // 1183
            StopClass.eESC_NOSTOP, // 1184
            StopClass.eESC_NOSTOP, // 1185
            StopClass.eESC_NOSTOP, // 1186
            StopClass.eESC_NOSTOP, // 1187
            StopClass.eESC_NOSTOP, // 1188
            StopClass.eESC_NOSTOP, // 1189
            StopClass.eESC_NOSTOP, // 1190
            StopClass.eESC_NOSTOP, // 1191
            StopClass.eESC_NOSTOP, // 1192
            StopClass.eESC_NOSTOP, // 1193
            StopClass.eESC_NOSTOP, // 1194
            StopClass.eESC_NOSTOP, // 1195
            StopClass.eESC_NOSTOP, // 1196
            StopClass.eESC_NOSTOP, // 1197
            StopClass.eESC_NOSTOP, // 1198
            StopClass.eESC_NOSTOP, // 1199
            StopClass.eESC_NOSTOP, // 1200
            StopClass.eESC_NOSTOP, // 1201
            StopClass.eESC_NOSTOP, // 1202
            StopClass.eESC_NOSTOP, // 1203
            StopClass.eESC_NOSTOP, // 1204
            StopClass.eESC_NOSTOP, // 1205
            StopClass.eESC_NOSTOP, // 1206
            StopClass.eESC_NOSTOP, // 1207
            StopClass.eESC_NOSTOP, // 1208
            StopClass.eESC_NOSTOP, // 1209
            StopClass.eESC_NOSTOP, // 1210
            StopClass.eESC_NOSTOP, // 1211
            StopClass.eESC_NOSTOP, // 1212
            StopClass.eESC_NOSTOP, // 1213
            StopClass.eESC_NOSTOP, // 1214
            StopClass.eESC_NOSTOP, // 1215
            StopClass.eESC_NOSTOP, // 1216
            StopClass.eESC_NOSTOP, // 1217
            StopClass.eESC_NOSTOP, // 1218
            StopClass.eESC_NOSTOP, // 1219
            StopClass.eESC_NOSTOP, // 1220
            StopClass.eESC_NOSTOP, // 1221
            StopClass.eESC_NOSTOP, // 1222
            StopClass.eESC_NOSTOP, // 1223
            StopClass.eESC_NOSTOP, // 1224
            StopClass.eESC_NOSTOP, // 1225
            StopClass.eESC_NOSTOP, // 1226
            StopClass.eESC_NOSTOP, // 1227
            StopClass.eESC_NOSTOP, // 1228
            StopClass.eESC_NOSTOP, // 1229
            StopClass.eESC_NOSTOP, // 1230
            StopClass.eESC_NOSTOP, // 1231
            StopClass.eESC_NOSTOP, // 1232
            StopClass.eESC_NOSTOP, // 1233
            StopClass.eESC_NOSTOP, // 1234
            StopClass.eESC_NOSTOP, // 1235
            StopClass.eESC_NOSTOP, // 1236
            StopClass.eESC_NOSTOP, // 1237
            StopClass.eESC_NOSTOP, // 1238
            StopClass.eESC_NOSTOP, // 1239
            StopClass.eESC_NOSTOP, // 1240
            StopClass.eESC_NOSTOP, // 1241
            StopClass.eESC_NOSTOP, // 1242
            StopClass.eESC_NOSTOP, // 1243
            StopClass.eESC_NOSTOP, // 1244
            StopClass.eESC_NOSTOP, // 1245
            StopClass.eESC_NOSTOP, // 1246
            StopClass.eESC_NOSTOP, // 1247
            StopClass.eESC_NOSTOP, // 1248
            StopClass.eESC_NOSTOP, // 1249
            StopClass.eESC_NOSTOP, // 1250
            StopClass.eESC_NOSTOP, // 1251
            StopClass.eESC_NOSTOP, // 1252
            StopClass.eESC_NOSTOP, // 1253
            StopClass.eESC_NOSTOP, // 1254
            StopClass.eESC_NOSTOP, // 1255
            StopClass.eESC_NOSTOP, // 1256
            StopClass.eESC_NOSTOP, // 1257
            StopClass.eESC_NOSTOP, // 1258
            StopClass.eESC_NOSTOP, // 1259
            StopClass.eESC_NOSTOP, // 1260
            StopClass.eESC_NOSTOP, // 1261
            StopClass.eESC_NOSTOP, // 1262
            StopClass.eESC_NOSTOP, // 1263
            StopClass.eESC_NOSTOP, // 1264
            StopClass.eESC_NOSTOP, // 1265
            StopClass.eESC_NOSTOP, // 1266
            StopClass.eESC_NOSTOP, // 1267
            StopClass.eESC_NOSTOP, // 1268
            StopClass.eESC_NOSTOP, // 1269
            StopClass.eESC_NOSTOP, // 1270
            StopClass.eESC_NOSTOP, // 1271
            StopClass.eESC_NOSTOP, // 1272
            StopClass.eESC_NOSTOP, // 1273
            StopClass.eESC_NOSTOP, // 1274
            StopClass.eESC_NOSTOP, // 1275
            StopClass.eESC_NOSTOP, // 1276
            StopClass.eESC_NOSTOP, // 1277
            StopClass.eESC_NOSTOP, // 1278
            StopClass.eESC_NOSTOP, // 1279
            StopClass.eESC_NOSTOP, // 1280
            StopClass.eESC_NOSTOP, // 1281
            StopClass.eESC_NOSTOP, // 1282
            StopClass.eESC_NOSTOP, // 1283
            StopClass.eESC_NOSTOP, // 1284
            StopClass.eESC_NOSTOP, // 1285
            StopClass.eESC_NOSTOP, // 1286
            StopClass.eESC_NOSTOP, // 1287
            StopClass.eESC_NOSTOP, // 1288
            StopClass.eESC_NOSTOP, // 1289
            StopClass.eESC_NOSTOP, // 1290
            StopClass.eESC_NOSTOP, // 1291
            StopClass.eESC_NOSTOP, // 1292
            StopClass.eESC_NOSTOP, // 1293
            StopClass.eESC_NOSTOP, // 1294
            StopClass.eESC_NOSTOP, // 1295
            StopClass.eESC_NOSTOP, // 1296
            StopClass.eESC_NOSTOP, // 1297
            StopClass.eESC_NOSTOP, // 1298
            StopClass.eESC_NOSTOP, // 1299
            StopClass.eESC_NOSTOP, // 1300
            StopClass.eESC_NOSTOP, // 1301
            StopClass.eESC_NOSTOP, // 1302
            StopClass.eESC_NOSTOP, // 1303
            StopClass.eESC_NOSTOP, // 1304
            StopClass.eESC_NOSTOP, // 1305
            StopClass.eESC_NOSTOP, // 1306
            StopClass.eESC_NOSTOP, // 1307
            StopClass.eESC_NOSTOP, // 1308
            StopClass.eESC_NOSTOP, // 1309
            StopClass.eESC_NOSTOP, // 1310
            StopClass.eESC_NOSTOP, // 1311
            StopClass.eESC_NOSTOP, // 1312
            StopClass.eESC_NOSTOP, // 1313
            StopClass.eESC_NOSTOP, // 1314
            StopClass.eESC_NOSTOP, // 1315
            StopClass.eESC_NOSTOP, // 1316
            StopClass.eESC_NOSTOP, // 1317
            StopClass.eESC_NOSTOP, // 1318
            StopClass.eESC_NOSTOP, // 1319
            StopClass.eESC_NOSTOP, // 1320
            StopClass.eESC_NOSTOP, // 1321
            StopClass.eESC_NOSTOP, // 1322
            StopClass.eESC_NOSTOP, // 1323
            StopClass.eESC_NOSTOP, // 1324
            StopClass.eESC_NOSTOP, // 1325
            StopClass.eESC_NOSTOP, // 1326
            StopClass.eESC_NOSTOP, // 1327
            StopClass.eESC_NOSTOP, // 1328
            StopClass.eESC_NOSTOP, // 1329
            StopClass.eESC_NOSTOP, // 1330
            StopClass.eESC_NOSTOP, // 1331
            StopClass.eESC_NOSTOP, // 1332
            StopClass.eESC_NOSTOP, // 1333
            StopClass.eESC_NOSTOP, // 1334
            StopClass.eESC_NOSTOP, // 1335
            StopClass.eESC_NOSTOP, // 1336
            StopClass.eESC_NOSTOP, // 1337
            StopClass.eESC_NOSTOP, // 1338
            StopClass.eESC_NOSTOP, // 1339
            StopClass.eESC_NOSTOP, // 1340
            StopClass.eESC_NOSTOP, // 1341
            StopClass.eESC_NOSTOP, // 1342
            StopClass.eESC_NOSTOP, // 1343
            StopClass.eESC_NOSTOP, // 1344
            StopClass.eESC_NOSTOP, // 1345
            StopClass.eESC_NOSTOP, // 1346
            StopClass.eESC_NOSTOP, // 1347
            StopClass.eESC_NOSTOP, // 1348
            StopClass.eESC_NOSTOP, // 1349
            StopClass.eESC_NOSTOP, // 1350
            StopClass.eESC_NOSTOP, // 1351
            StopClass.eESC_NOSTOP, // 1352
            StopClass.eESC_NOSTOP, // 1353
            StopClass.eESC_NOSTOP, // 1354
            StopClass.eESC_NOSTOP, // 1355
            StopClass.eESC_NOSTOP, // 1356
            StopClass.eESC_NOSTOP, // 1357
            StopClass.eESC_NOSTOP, // 1358
            StopClass.eESC_NOSTOP, // 1359
            StopClass.eESC_NOSTOP, // 1360
            StopClass.eESC_NOSTOP, // 1361
            StopClass.eESC_NOSTOP, // 1362
            StopClass.eESC_NOSTOP, // 1363
            StopClass.eESC_NOSTOP, // 1364
            StopClass.eESC_NOSTOP, // 1365
            StopClass.eESC_NOSTOP, // 1366
            StopClass.eESC_NOSTOP, // 1367
            StopClass.eESC_NOSTOP, // 1368
            StopClass.eESC_NOSTOP, // 1369
            StopClass.eESC_NOSTOP, // 1370
            StopClass.eESC_NOSTOP, // 1371
            StopClass.eESC_NOSTOP, // 1372
            StopClass.eESC_NOSTOP, // 1373
            StopClass.eESC_NOSTOP, // 1374
            StopClass.eESC_NOSTOP, // 1375
            StopClass.eESC_NOSTOP, // 1376
            StopClass.eESC_NOSTOP, // 1377
            StopClass.eESC_NOSTOP, // 1378
            StopClass.eESC_NOSTOP, // 1379
            StopClass.eESC_NOSTOP, // 1380
            StopClass.eESC_NOSTOP, // 1381
            StopClass.eESC_NOSTOP, // 1382
            StopClass.eESC_NOSTOP, // 1383
            StopClass.eESC_NOSTOP, // 1384
            StopClass.eESC_NOSTOP, // 1385
            StopClass.eESC_NOSTOP, // 1386
            StopClass.eESC_NOSTOP, // 1387
            StopClass.eESC_NOSTOP, // 1388
            StopClass.eESC_NOSTOP, // 1389
            StopClass.eESC_NOSTOP, // 1390
            StopClass.eESC_NOSTOP, // 1391
            StopClass.eESC_NOSTOP, // 1392
            StopClass.eESC_NOSTOP, // 1393
            StopClass.eESC_NOSTOP, // 1394
            StopClass.eESC_NOSTOP, // 1395
            StopClass.eESC_NOSTOP, // 1396
            StopClass.eESC_NOSTOP, // 1397
            StopClass.eESC_NOSTOP, // 1398
            StopClass.eESC_NOSTOP, // 1399
            StopClass.eESC_NOSTOP, // 1400
            StopClass.eESC_NOSTOP, // 1401
            StopClass.eESC_NOSTOP, // 1402
            StopClass.eESC_NOSTOP, // 1403
            StopClass.eESC_NOSTOP, // 1404
            StopClass.eESC_NOSTOP, // 1405
            StopClass.eESC_NOSTOP, // 1406
            StopClass.eESC_NOSTOP, // 1407
            StopClass.eESC_NOSTOP, // 1408
            StopClass.eESC_NOSTOP, // 1409
            StopClass.eESC_NOSTOP, // 1410
            StopClass.eESC_NOSTOP, // 1411
            StopClass.eESC_NOSTOP, // 1412
            StopClass.eESC_NOSTOP, // 1413
            StopClass.eESC_NOSTOP, // 1414
            StopClass.eESC_NOSTOP, // 1415
            StopClass.eESC_NOSTOP, // 1416
            StopClass.eESC_NOSTOP, // 1417
            StopClass.eESC_NOSTOP, // 1418
            StopClass.eESC_NOSTOP, // 1419
            StopClass.eESC_NOSTOP, // 1420
            StopClass.eESC_NOSTOP, // 1421
            StopClass.eESC_NOSTOP, // 1422
            StopClass.eESC_NOSTOP, // 1423
            StopClass.eESC_NOSTOP, // 1424
            StopClass.eESC_NOSTOP, // 1425
            StopClass.eESC_NOSTOP, // 1426
            StopClass.eESC_NOSTOP, // 1427
            StopClass.eESC_NOSTOP, // 1428
            StopClass.eESC_NOSTOP, // 1429
            StopClass.eESC_NOSTOP, // 1430
            StopClass.eESC_NOSTOP, // 1431
            StopClass.eESC_NOSTOP, // 1432
            StopClass.eESC_NOSTOP, // 1433
            StopClass.eESC_NOSTOP, // 1434
            StopClass.eESC_NOSTOP, // 1435
            StopClass.eESC_NOSTOP, // 1436
            StopClass.eESC_NOSTOP, // 1437
            StopClass.eESC_NOSTOP, // 1438
            StopClass.eESC_NOSTOP, // 1439
            StopClass.eESC_NOSTOP, // 1440
            StopClass.eESC_NOSTOP, // 1441
            StopClass.eESC_NOSTOP, // 1442
            StopClass.eESC_NOSTOP, // 1443
            StopClass.eESC_NOSTOP, // 1444
            StopClass.eESC_NOSTOP, // 1445
            StopClass.eESC_NOSTOP, // 1446
            StopClass.eESC_NOSTOP, // 1447
            StopClass.eESC_NOSTOP, // 1448
            StopClass.eESC_NOSTOP, // 1449
            StopClass.eESC_NOSTOP, // 1450
            StopClass.eESC_NOSTOP, // 1451
            StopClass.eESC_NOSTOP, // 1452
            StopClass.eESC_NOSTOP, // 1453
            StopClass.eESC_NOSTOP, // 1454
            StopClass.eESC_NOSTOP, // 1455
            StopClass.eESC_NOSTOP, // 1456
            StopClass.eESC_NOSTOP, // 1457
            StopClass.eESC_NOSTOP, // 1458
            StopClass.eESC_NOSTOP, // 1459
            StopClass.eESC_NOSTOP, // 1460
            StopClass.eESC_NOSTOP, // 1461
            StopClass.eESC_NOSTOP, // 1462
            StopClass.eESC_NOSTOP, // 1463
            StopClass.eESC_NOSTOP, // 1464
            StopClass.eESC_NOSTOP, // 1465
            StopClass.eESC_NOSTOP, // 1466
            StopClass.eESC_NOSTOP, // 1467
            StopClass.eESC_NOSTOP, // 1468
            StopClass.eESC_NOSTOP, // 1469
            StopClass.eESC_NOSTOP, // 1470
            StopClass.eESC_NOSTOP, // 1471
            StopClass.eESC_NOSTOP, // 1472
            StopClass.eESC_NOSTOP, // 1473
            StopClass.eESC_NOSTOP, // 1474
            StopClass.eESC_NOSTOP, // 1475
            StopClass.eESC_NOSTOP, // 1476
            StopClass.eESC_NOSTOP, // 1477
            StopClass.eESC_NOSTOP, // 1478
            StopClass.eESC_NOSTOP, // 1479
            StopClass.eESC_NOSTOP, // 1480
            StopClass.eESC_NOSTOP, // 1481
            StopClass.eESC_NOSTOP, // 1482
            StopClass.eESC_NOSTOP, // 1483
            StopClass.eESC_NOSTOP, // 1484
            StopClass.eESC_NOSTOP, // 1485
            StopClass.eESC_NOSTOP, // 1486
            StopClass.eESC_NOSTOP, // 1487
            StopClass.eESC_NOSTOP, // 1488
            StopClass.eESC_NOSTOP, // 1489
            StopClass.eESC_NOSTOP, // 1490
            StopClass.eESC_NOSTOP, // 1491
            StopClass.eESC_NOSTOP, // 1492
            StopClass.eESC_NOSTOP, // 1493
            StopClass.eESC_NOSTOP, // 1494
            StopClass.eESC_NOSTOP, // 1495
            StopClass.eESC_NOSTOP, // 1496
            StopClass.eESC_NOSTOP, // 1497
            StopClass.eESC_NOSTOP, // 1498
            StopClass.eESC_NOSTOP, // 1499
            StopClass.eESC_NOSTOP, // 1500
            StopClass.eESC_NOSTOP, // 1501
            StopClass.eESC_NOSTOP, // 1502
            StopClass.eESC_NOSTOP, // 1503
            StopClass.eESC_NOSTOP, // 1504
            StopClass.eESC_NOSTOP, // 1505
            StopClass.eESC_NOSTOP, // 1506
            StopClass.eESC_NOSTOP, // 1507
            StopClass.eESC_NOSTOP, // 1508
            StopClass.eESC_NOSTOP, // 1509
            StopClass.eESC_NOSTOP, // 1510
            StopClass.eESC_NOSTOP, // 1511
            StopClass.eESC_NOSTOP, // 1512
            StopClass.eESC_NOSTOP, // 1513
            StopClass.eESC_NOSTOP, // 1514
            StopClass.eESC_NOSTOP, // 1515
            StopClass.eESC_NOSTOP, // 1516
            StopClass.eESC_NOSTOP, // 1517
            StopClass.eESC_NOSTOP, // 1518
            StopClass.eESC_NOSTOP, // 1519
            StopClass.eESC_NOSTOP, // 1520
            StopClass.eESC_NOSTOP, // 1521
            StopClass.eESC_NOSTOP, // 1522
            StopClass.eESC_NOSTOP, // 1523
            StopClass.eESC_NOSTOP, // 1524
            StopClass.eESC_NOSTOP, // 1525
            StopClass.eESC_NOSTOP, // 1526
            StopClass.eESC_NOSTOP, // 1527
            StopClass.eESC_NOSTOP, // 1528
            StopClass.eESC_NOSTOP, // 1529
            StopClass.eESC_NOSTOP, // 1530
            StopClass.eESC_NOSTOP, // 1531
            StopClass.eESC_NOSTOP, // 1532
            StopClass.eESC_NOSTOP, // 1533
            StopClass.eESC_NOSTOP, // 1534
            StopClass.eESC_NOSTOP, // 1535
            StopClass.eESC_NOSTOP, // 1536
            StopClass.eESC_NOSTOP, // 1537
            StopClass.eESC_NOSTOP, // 1538
            StopClass.eESC_NOSTOP, // 1539
            StopClass.eESC_NOSTOP, // 1540
            StopClass.eESC_NOSTOP, // 1541
            StopClass.eESC_NOSTOP, // 1542
            StopClass.eESC_NOSTOP, // 1543
            StopClass.eESC_NOSTOP, // 1544
            StopClass.eESC_NOSTOP, // 1545
            StopClass.eESC_NOSTOP, // 1546
            StopClass.eESC_NOSTOP, // 1547
            StopClass.eESC_NOSTOP, // 1548
            StopClass.eESC_NOSTOP, // 1549
            StopClass.eESC_NOSTOP, // 1550
            StopClass.eESC_NOSTOP, // 1551
            StopClass.eESC_NOSTOP, // 1552
            StopClass.eESC_NOSTOP, // 1553
            StopClass.eESC_NOSTOP, // 1554
            StopClass.eESC_NOSTOP, // 1555
            StopClass.eESC_NOSTOP, // 1556
            StopClass.eESC_NOSTOP, // 1557
            StopClass.eESC_NOSTOP, // 1558
            StopClass.eESC_NOSTOP, // 1559
            StopClass.eESC_NOSTOP, // 1560
            StopClass.eESC_NOSTOP, // 1561
            StopClass.eESC_NOSTOP, // 1562
            StopClass.eESC_NOSTOP, // 1563
            StopClass.eESC_NOSTOP, // 1564
            StopClass.eESC_NOSTOP, // 1565
            StopClass.eESC_NOSTOP, // 1566
            StopClass.eESC_NOSTOP, // 1567
            StopClass.eESC_NOSTOP, // 1568
            StopClass.eESC_NOSTOP, // 1569
            StopClass.eESC_NOSTOP, // 1570
            StopClass.eESC_NOSTOP, // 1571
            StopClass.eESC_NOSTOP, // 1572
            StopClass.eESC_NOSTOP, // 1573
            StopClass.eESC_NOSTOP, // 1574
            StopClass.eESC_NOSTOP, // 1575
            StopClass.eESC_NOSTOP, // 1576
            StopClass.eESC_NOSTOP, // 1577
            StopClass.eESC_NOSTOP, // 1578
            StopClass.eESC_NOSTOP, // 1579
            StopClass.eESC_NOSTOP, // 1580
            StopClass.eESC_NOSTOP, // 1581
            StopClass.eESC_NOSTOP, // 1582
            StopClass.eESC_NOSTOP, // 1583
            StopClass.eESC_NOSTOP, // 1584
            StopClass.eESC_NOSTOP, // 1585
            StopClass.eESC_NOSTOP, // 1586
            StopClass.eESC_NOSTOP, // 1587
            StopClass.eESC_NOSTOP, // 1588
            StopClass.eESC_NOSTOP, // 1589
            StopClass.eESC_NOSTOP, // 1590
            StopClass.eESC_NOSTOP, // 1591
            StopClass.eESC_NOSTOP, // 1592
            StopClass.eESC_NOSTOP, // 1593
            StopClass.eESC_NOSTOP, // 1594
            StopClass.eESC_NOSTOP, // 1595
            StopClass.eESC_NOSTOP, // 1596
            StopClass.eESC_NOSTOP, // 1597
            StopClass.eESC_NOSTOP, // 1598
            StopClass.eESC_NOSTOP, // 1599
            StopClass.eESC_NOSTOP, // 1600
            StopClass.eESC_NOSTOP, // 1601
            StopClass.eESC_NOSTOP, // 1602
            StopClass.eESC_NOSTOP, // 1603
            StopClass.eESC_NOSTOP, // 1604
            StopClass.eESC_NOSTOP, // 1605
            StopClass.eESC_NOSTOP, // 1606
            StopClass.eESC_NOSTOP, // 1607
            StopClass.eESC_NOSTOP, // 1608
            StopClass.eESC_NOSTOP, // 1609
            StopClass.eESC_NOSTOP, // 1610
            StopClass.eESC_NOSTOP, // 1611
            StopClass.eESC_NOSTOP, // 1612
            StopClass.eESC_NOSTOP, // 1613
            StopClass.eESC_NOSTOP, // 1614
            StopClass.eESC_NOSTOP, // 1615
            StopClass.eESC_NOSTOP, // 1616
            StopClass.eESC_NOSTOP, // 1617
            StopClass.eESC_NOSTOP, // 1618
            StopClass.eESC_NOSTOP, // 1619
            StopClass.eESC_NOSTOP, // 1620
            StopClass.eESC_NOSTOP, // 1621
            StopClass.eESC_NOSTOP, // 1622
            StopClass.eESC_NOSTOP, // 1623
            StopClass.eESC_NOSTOP, // 1624
            StopClass.eESC_NOSTOP, // 1625
            StopClass.eESC_NOSTOP, // 1626
            StopClass.eESC_NOSTOP, // 1627
            StopClass.eESC_NOSTOP, // 1628
            StopClass.eESC_NOSTOP, // 1629
            StopClass.eESC_NOSTOP, // 1630
            StopClass.eESC_NOSTOP, // 1631
            StopClass.eESC_NOSTOP, // 1632
            StopClass.eESC_NOSTOP, // 1633
            StopClass.eESC_NOSTOP, // 1634
            StopClass.eESC_NOSTOP, // 1635
            StopClass.eESC_NOSTOP, // 1636
            StopClass.eESC_NOSTOP, // 1637
            StopClass.eESC_NOSTOP, // 1638
            StopClass.eESC_NOSTOP, // 1639
            StopClass.eESC_NOSTOP, // 1640
            StopClass.eESC_NOSTOP, // 1641
            StopClass.eESC_NOSTOP, // 1642
            StopClass.eESC_NOSTOP, // 1643
            StopClass.eESC_NOSTOP, // 1644
            StopClass.eESC_NOSTOP, // 1645
            StopClass.eESC_NOSTOP, // 1646
            StopClass.eESC_NOSTOP, // 1647
            StopClass.eESC_NOSTOP, // 1648
            StopClass.eESC_NOSTOP, // 1649
            StopClass.eESC_NOSTOP, // 1650
            StopClass.eESC_NOSTOP, // 1651
            StopClass.eESC_NOSTOP, // 1652
            StopClass.eESC_NOSTOP, // 1653
            StopClass.eESC_NOSTOP, // 1654
            StopClass.eESC_NOSTOP, // 1655
            StopClass.eESC_NOSTOP, // 1656
            StopClass.eESC_NOSTOP, // 1657
            StopClass.eESC_NOSTOP, // 1658
            StopClass.eESC_NOSTOP, // 1659
            StopClass.eESC_NOSTOP, // 1660
            StopClass.eESC_NOSTOP, // 1661
            StopClass.eESC_NOSTOP, // 1662
            StopClass.eESC_NOSTOP, // 1663
            StopClass.eESC_NOSTOP, // 1664
            StopClass.eESC_NOSTOP, // 1665
            StopClass.eESC_NOSTOP, // 1666
            StopClass.eESC_NOSTOP, // 1667
            StopClass.eESC_NOSTOP, // 1668
            StopClass.eESC_NOSTOP, // 1669
            StopClass.eESC_NOSTOP, // 1670
            StopClass.eESC_NOSTOP, // 1671
            StopClass.eESC_NOSTOP, // 1672
            StopClass.eESC_NOSTOP, // 1673
            StopClass.eESC_NOSTOP, // 1674
            StopClass.eESC_NOSTOP, // 1675
            StopClass.eESC_NOSTOP, // 1676
            StopClass.eESC_NOSTOP, // 1677
            StopClass.eESC_NOSTOP, // 1678
            StopClass.eESC_NOSTOP, // 1679
            StopClass.eESC_NOSTOP, // 1680
            StopClass.eESC_NOSTOP, // 1681
            StopClass.eESC_NOSTOP, // 1682
            StopClass.eESC_NOSTOP, // 1683
            StopClass.eESC_NOSTOP, // 1684
            StopClass.eESC_NOSTOP, // 1685
            StopClass.eESC_NOSTOP, // 1686
            StopClass.eESC_NOSTOP, // 1687
            StopClass.eESC_NOSTOP, // 1688
            StopClass.eESC_NOSTOP, // 1689
            StopClass.eESC_NOSTOP, // 1690
            StopClass.eESC_NOSTOP, // 1691
            StopClass.eESC_NOSTOP, // 1692
            StopClass.eESC_NOSTOP, // 1693
            StopClass.eESC_NOSTOP, // 1694
            StopClass.eESC_NOSTOP, // 1695
            StopClass.eESC_NOSTOP, // 1696
            StopClass.eESC_NOSTOP, // 1697
            StopClass.eESC_NOSTOP, // 1698
            StopClass.eESC_NOSTOP, // 1699
            StopClass.eESC_NOSTOP, // 1700
            StopClass.eESC_NOSTOP, // 1701
            StopClass.eESC_NOSTOP, // 1702
            StopClass.eESC_NOSTOP, // 1703
            StopClass.eESC_NOSTOP, // 1704
            StopClass.eESC_NOSTOP, // 1705
            StopClass.eESC_NOSTOP, // 1706
            StopClass.eESC_NOSTOP, // 1707
            StopClass.eESC_NOSTOP, // 1708
            StopClass.eESC_NOSTOP, // 1709
            StopClass.eESC_NOSTOP, // 1710
            StopClass.eESC_NOSTOP, // 1711
            StopClass.eESC_NOSTOP, // 1712
            StopClass.eESC_NOSTOP, // 1713
            StopClass.eESC_NOSTOP, // 1714
            StopClass.eESC_NOSTOP, // 1715
            StopClass.eESC_NOSTOP, // 1716
            StopClass.eESC_NOSTOP, // 1717
            StopClass.eESC_NOSTOP, // 1718
            StopClass.eESC_NOSTOP, // 1719
            StopClass.eESC_NOSTOP, // 1720
            StopClass.eESC_NOSTOP, // 1721
            StopClass.eESC_NOSTOP, // 1722
            StopClass.eESC_NOSTOP, // 1723
            StopClass.eESC_NOSTOP, // 1724
            StopClass.eESC_NOSTOP, // 1725
            StopClass.eESC_NOSTOP, // 1726
            StopClass.eESC_NOSTOP, // 1727
            StopClass.eESC_NOSTOP, // 1728
            StopClass.eESC_NOSTOP, // 1729
            StopClass.eESC_NOSTOP, // 1730
            StopClass.eESC_NOSTOP, // 1731
            StopClass.eESC_NOSTOP, // 1732
            StopClass.eESC_NOSTOP, // 1733
            StopClass.eESC_NOSTOP, // 1734
            StopClass.eESC_NOSTOP, // 1735
            StopClass.eESC_NOSTOP, // 1736
            StopClass.eESC_NOSTOP, // 1737
            StopClass.eESC_NOSTOP, // 1738
            StopClass.eESC_NOSTOP, // 1739
            StopClass.eESC_NOSTOP, // 1740
            StopClass.eESC_NOSTOP, // 1741
            StopClass.eESC_NOSTOP, // 1742
            StopClass.eESC_NOSTOP, // 1743
            StopClass.eESC_NOSTOP, // 1744
            StopClass.eESC_NOSTOP, // 1745
            StopClass.eESC_NOSTOP, // 1746
            StopClass.eESC_NOSTOP, // 1747
            StopClass.eESC_NOSTOP, // 1748
            StopClass.eESC_NOSTOP, // 1749
            StopClass.eESC_NOSTOP, // 1750
            StopClass.eESC_NOSTOP, // 1751
            StopClass.eESC_NOSTOP, // 1752
            StopClass.eESC_NOSTOP, // 1753
            StopClass.eESC_NOSTOP, // 1754
            StopClass.eESC_NOSTOP, // 1755
            StopClass.eESC_NOSTOP, // 1756
            StopClass.eESC_NOSTOP, // 1757
            StopClass.eESC_NOSTOP, // 1758
            StopClass.eESC_NOSTOP, // 1759
            StopClass.eESC_NOSTOP, // 1760
            StopClass.eESC_NOSTOP, // 1761
            StopClass.eESC_NOSTOP, // 1762
            StopClass.eESC_NOSTOP, // 1763
            StopClass.eESC_NOSTOP, // 1764
            StopClass.eESC_NOSTOP, // 1765
            StopClass.eESC_NOSTOP, // 1766
            StopClass.eESC_NOSTOP, // 1767
            StopClass.eESC_NOSTOP, // 1768
            StopClass.eESC_NOSTOP, // 1769
            StopClass.eESC_NOSTOP, // 1770
            StopClass.eESC_NOSTOP, // 1771
            StopClass.eESC_NOSTOP, // 1772
            StopClass.eESC_NOSTOP, // 1773
            StopClass.eESC_NOSTOP, // 1774
            StopClass.eESC_NOSTOP, // 1775
            StopClass.eESC_NOSTOP, // 1776
            StopClass.eESC_NOSTOP, // 1777
            StopClass.eESC_NOSTOP, // 1778
            StopClass.eESC_NOSTOP, // 1779
            StopClass.eESC_NOSTOP, // 1780
            StopClass.eESC_NOSTOP, // 1781
            StopClass.eESC_NOSTOP, // 1782
            StopClass.eESC_NOSTOP, // 1783
            StopClass.eESC_NOSTOP, // 1784
            StopClass.eESC_NOSTOP, // 1785
            StopClass.eESC_NOSTOP, // 1786
            StopClass.eESC_NOSTOP, // 1787
            StopClass.eESC_NOSTOP, // 1788
            StopClass.eESC_NOSTOP, // 1789
            StopClass.eESC_NOSTOP, // 1790
            StopClass.eESC_NOSTOP, // 1791
            StopClass.eESC_NOSTOP, // 1792
            StopClass.eESC_NOSTOP, // 1793
            StopClass.eESC_NOSTOP, // 1794
            StopClass.eESC_NOSTOP, // 1795
            StopClass.eESC_NOSTOP, // 1796
            StopClass.eESC_NOSTOP, // 1797
            StopClass.eESC_NOSTOP, // 1798
            StopClass.eESC_NOSTOP, // 1799
            StopClass.eESC_NOSTOP, // 1800
            StopClass.eESC_NOSTOP, // 1801
            StopClass.eESC_NOSTOP, // 1802
            StopClass.eESC_NOSTOP, // 1803
            StopClass.eESC_NOSTOP, // 1804
            StopClass.eESC_NOSTOP, // 1805
            StopClass.eESC_NOSTOP, // 1806
            StopClass.eESC_NOSTOP, // 1807
            StopClass.eESC_NOSTOP, // 1808
            StopClass.eESC_NOSTOP, // 1809
            StopClass.eESC_NOSTOP, // 1810
            StopClass.eESC_NOSTOP, // 1811
            StopClass.eESC_NOSTOP, // 1812
            StopClass.eESC_NOSTOP, // 1813
            StopClass.eESC_NOSTOP, // 1814
            StopClass.eESC_NOSTOP, // 1815
            StopClass.eESC_NOSTOP, // 1816
            StopClass.eESC_NOSTOP, // 1817
            StopClass.eESC_NOSTOP, // 1818
            StopClass.eESC_NOSTOP, // 1819
            StopClass.eESC_NOSTOP, // 1820
            StopClass.eESC_NOSTOP, // 1821
            StopClass.eESC_NOSTOP, // 1822
            StopClass.eESC_NOSTOP, // 1823
            StopClass.eESC_NOSTOP, // 1824
            StopClass.eESC_NOSTOP, // 1825
            StopClass.eESC_NOSTOP, // 1826
            StopClass.eESC_NOSTOP, // 1827
            StopClass.eESC_NOSTOP, // 1828
            StopClass.eESC_NOSTOP, // 1829
            StopClass.eESC_NOSTOP, // 1830
            StopClass.eESC_NOSTOP, // 1831
            StopClass.eESC_NOSTOP, // 1832
            StopClass.eESC_NOSTOP, // 1833
            StopClass.eESC_NOSTOP, // 1834
            StopClass.eESC_NOSTOP, // 1835
            StopClass.eESC_NOSTOP, // 1836
            StopClass.eESC_NOSTOP, // 1837
            StopClass.eESC_NOSTOP, // 1838
            StopClass.eESC_NOSTOP, // 1839
            StopClass.eESC_NOSTOP, // 1840
            StopClass.eESC_NOSTOP, // 1841
            StopClass.eESC_NOSTOP, // 1842
            StopClass.eESC_NOSTOP, // 1843
            StopClass.eESC_NOSTOP, // 1844
            StopClass.eESC_NOSTOP, // 1845
            StopClass.eESC_NOSTOP, // 1846
            StopClass.eESC_NOSTOP, // 1847
            StopClass.eESC_NOSTOP, // 1848
            StopClass.eESC_NOSTOP, // 1849
            StopClass.eESC_NOSTOP, // 1850
            StopClass.eESC_NOSTOP, // 1851
            StopClass.eESC_NOSTOP, // 1852
            StopClass.eESC_NOSTOP, // 1853
            StopClass.eESC_NOSTOP, // 1854
            StopClass.eESC_NOSTOP, // 1855
            StopClass.eESC_NOSTOP, // 1856
            StopClass.eESC_NOSTOP, // 1857
            StopClass.eESC_NOSTOP, // 1858
            StopClass.eESC_NOSTOP, // 1859
            StopClass.eESC_NOSTOP, // 1860
            StopClass.eESC_NOSTOP, // 1861
            StopClass.eESC_NOSTOP, // 1862
            StopClass.eESC_NOSTOP, // 1863
            StopClass.eESC_NOSTOP, // 1864
            StopClass.eESC_NOSTOP, // 1865
            StopClass.eESC_NOSTOP, // 1866
            StopClass.eESC_NOSTOP, // 1867
            StopClass.eESC_NOSTOP, // 1868
            StopClass.eESC_NOSTOP, // 1869
            StopClass.eESC_NOSTOP, // 1870
            StopClass.eESC_NOSTOP, // 1871
            StopClass.eESC_NOSTOP, // 1872
            StopClass.eESC_NOSTOP, // 1873
            StopClass.eESC_NOSTOP, // 1874
            StopClass.eESC_NOSTOP, // 1875
            StopClass.eESC_NOSTOP, // 1876
            StopClass.eESC_NOSTOP, // 1877
            StopClass.eESC_NOSTOP, // 1878
            StopClass.eESC_NOSTOP, // 1879
            StopClass.eESC_NOSTOP, // 1880
            StopClass.eESC_NOSTOP, // 1881
            StopClass.eESC_NOSTOP, // 1882
            StopClass.eESC_NOSTOP, // 1883
            StopClass.eESC_NOSTOP, // 1884
            StopClass.eESC_NOSTOP, // 1885
            StopClass.eESC_NOSTOP, // 1886
            StopClass.eESC_NOSTOP, // 1887
            StopClass.eESC_NOSTOP, // 1888
            StopClass.eESC_NOSTOP, // 1889
            StopClass.eESC_NOSTOP, // 1890
            StopClass.eESC_NOSTOP, // 1891
            StopClass.eESC_NOSTOP, // 1892
            StopClass.eESC_NOSTOP, // 1893
            StopClass.eESC_NOSTOP, // 1894
            StopClass.eESC_NOSTOP, // 1895
            StopClass.eESC_NOSTOP, // 1896
            StopClass.eESC_NOSTOP, // 1897
            StopClass.eESC_NOSTOP, // 1898
            StopClass.eESC_NOSTOP, // 1899
            StopClass.eESC_NOSTOP, // 1900
            StopClass.eESC_NOSTOP, // 1901
            StopClass.eESC_NOSTOP, // 1902
            StopClass.eESC_NOSTOP, // 1903
            StopClass.eESC_NOSTOP, // 1904
            StopClass.eESC_NOSTOP, // 1905
            StopClass.eESC_NOSTOP, // 1906
            StopClass.eESC_NOSTOP, // 1907
            StopClass.eESC_NOSTOP, // 1908
            StopClass.eESC_NOSTOP, // 1909
            StopClass.eESC_NOSTOP, // 1910
            StopClass.eESC_NOSTOP, // 1911
            StopClass.eESC_NOSTOP, // 1912
            StopClass.eESC_NOSTOP, // 1913
            StopClass.eESC_NOSTOP, // 1914
            StopClass.eESC_NOSTOP, // 1915
            StopClass.eESC_NOSTOP, // 1916
            StopClass.eESC_NOSTOP, // 1917
            StopClass.eESC_NOSTOP, // 1918
            StopClass.eESC_NOSTOP, // 1919
            StopClass.eESC_NOSTOP, // 1920
            StopClass.eESC_NOSTOP, // 1921
            StopClass.eESC_NOSTOP, // 1922
            StopClass.eESC_NOSTOP, // 1923
            StopClass.eESC_NOSTOP, // 1924
            StopClass.eESC_NOSTOP, // 1925
            StopClass.eESC_NOSTOP, // 1926
            StopClass.eESC_NOSTOP, // 1927
            StopClass.eESC_NOSTOP, // 1928
            StopClass.eESC_NOSTOP, // 1929
            StopClass.eESC_NOSTOP, // 1930
            StopClass.eESC_NOSTOP, // 1931
            StopClass.eESC_NOSTOP, // 1932
            StopClass.eESC_NOSTOP, // 1933
            StopClass.eESC_NOSTOP, // 1934
            StopClass.eESC_NOSTOP, // 1935
            StopClass.eESC_NOSTOP, // 1936
            StopClass.eESC_NOSTOP, // 1937
            StopClass.eESC_NOSTOP, // 1938
            StopClass.eESC_NOSTOP, // 1939
            StopClass.eESC_NOSTOP, // 1940
            StopClass.eESC_NOSTOP, // 1941
            StopClass.eESC_NOSTOP, // 1942
            StopClass.eESC_NOSTOP, // 1943
            StopClass.eESC_NOSTOP, // 1944
            StopClass.eESC_NOSTOP, // 1945
            StopClass.eESC_NOSTOP, // 1946
            StopClass.eESC_NOSTOP, // 1947
            StopClass.eESC_NOSTOP, // 1948
            StopClass.eESC_NOSTOP, // 1949
            StopClass.eESC_NOSTOP, // 1950
            StopClass.eESC_NOSTOP, // 1951
            StopClass.eESC_NOSTOP, // 1952
            StopClass.eESC_NOSTOP, // 1953
            StopClass.eESC_NOSTOP, // 1954
            StopClass.eESC_NOSTOP, // 1955
            StopClass.eESC_NOSTOP, // 1956
            StopClass.eESC_NOSTOP, // 1957
            StopClass.eESC_NOSTOP, // 1958
            StopClass.eESC_NOSTOP, // 1959
            StopClass.eESC_NOSTOP, // 1960
            StopClass.eESC_NOSTOP, // 1961
            StopClass.eESC_NOSTOP, // 1962
            StopClass.eESC_NOSTOP, // 1963
            StopClass.eESC_NOSTOP, // 1964
            StopClass.eESC_NOSTOP, // 1965
            StopClass.eESC_NOSTOP, // 1966
            StopClass.eESC_NOSTOP, // 1967
            StopClass.eESC_NOSTOP, // 1968
            StopClass.eESC_NOSTOP, // 1969
            StopClass.eESC_NOSTOP, // 1970
            StopClass.eESC_NOSTOP, // 1971
            StopClass.eESC_NOSTOP, // 1972
            StopClass.eESC_NOSTOP, // 1973
            StopClass.eESC_NOSTOP, // 1974
            StopClass.eESC_NOSTOP, // 1975
            StopClass.eESC_NOSTOP, // 1976
            StopClass.eESC_NOSTOP, // 1977
            StopClass.eESC_NOSTOP, // 1978
            StopClass.eESC_NOSTOP, // 1979
            StopClass.eESC_NOSTOP, // 1980
            StopClass.eESC_NOSTOP, // 1981
            StopClass.eESC_NOSTOP, // 1982
            StopClass.eESC_NOSTOP, // 1983
            StopClass.eESC_NOSTOP, // 1984
            StopClass.eESC_NOSTOP, // 1985
            StopClass.eESC_NOSTOP, // 1986
            StopClass.eESC_NOSTOP, // 1987
            StopClass.eESC_NOSTOP, // 1988
            StopClass.eESC_NOSTOP, // 1989
            StopClass.eESC_NOSTOP, // 1990
            StopClass.eESC_NOSTOP, // 1991
            StopClass.eESC_NOSTOP, // 1992
            StopClass.eESC_NOSTOP, // 1993
            StopClass.eESC_NOSTOP, // 1994
            StopClass.eESC_NOSTOP, // 1995
            StopClass.eESC_NOSTOP, // 1996
            StopClass.eESC_NOSTOP, // 1997
            StopClass.eESC_NOSTOP, // 1998
            StopClass.eESC_NOSTOP, // 1999
            StopClass.eESC_NOSTOP, // 2000
        };


        #endregion
    }
}
