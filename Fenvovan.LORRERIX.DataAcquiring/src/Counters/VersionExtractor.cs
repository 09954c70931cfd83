/*
 * Works out which version a set of PLC counters and error properties corresponds to by running a
 * chain of checks. GetVersion pairs each version number with a Satisfies_ method and walks them in
 * ascending order, stopping at the first check that fails. Most checks look up PlcVariable entries
 * in Counters by their Name, and fail when a required name is absent or still backed by a
 * DummyPlcProperty. The Counters dictionary and the Errors object given to the constructor are the
 * only state, and every check reads them without changing them. DummyPlcVariables separately lists
 * the counters that are still backed by a DummyPlcProperty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Serialization;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector.CounterTypes;

namespace Fenvovan.LORRERIX.DataAcquiring.Counters
{
    /// <summary>
    /// Keeps only the two references passed to the constructor, so each call works from the current
    /// contents of Counters and Errors, including changes made after construction.
    /// </summary>
    public class VersionExtractor
    {
        /// <summary>
        /// Most checks ignore the dictionary keys and match on each PlcVariable's Name; only
        /// Satisfies_1_0_13 looks up keys directly.
        /// </summary>
        public readonly Dictionary<string, BaseCounter>  Counters;
        /// <summary>
        /// Satisfies_1_0_5 reads its ErrorCharCount array and Satisfies_1_0_9 reads its ErrorFirst
        /// array.
        /// </summary>
        public readonly Errors Errors;

        public VersionExtractor(Dictionary<string, BaseCounter> counters, Errors errors)
        {
            this.Counters = counters;
            this.Errors   = errors;
        }

        public List<PlcVariable> DummyPlcVariables()
        {
            // OfType skips counters that are not PlcVariable, and the result follows the
            // dictionary's enumeration order.
            List<PlcVariable> dummyVariables = this.Counters.Values.OfType<PlcVariable>().ToList().Where(x => x.PlcProperty is  DummyPlcProperty).ToList();

            List<PlcProperty[]> plcPropertyCharArrays = new List<PlcProperty[]>();
            plcPropertyCharArrays.Add(this.Errors.ErrorCharCount);
            plcPropertyCharArrays.Add(this.Errors.ErrorClass);
            plcPropertyCharArrays.Add(this.Errors.ErrorFirst);
            plcPropertyCharArrays.Add(this.Errors.ErrorId);
            plcPropertyCharArrays.Add(this.Errors.ErrorMsgString);
            plcPropertyCharArrays.Add(this.Errors.ErrorSecond);

            return dummyVariables;
        }

        public Int16[] GetVersion()
        {
            // Entries must stay in ascending version order, because the search below stops at the
            // first failing check rather than picking the highest passing one. For example, if
            // 0.9.7 and 0.9.8 pass but 0.9.9 fails, the result is {0, 9, 8} even when every later
            // check would pass. TakeWhile is lazy, so no check after the first failure is ever
            // invoked.
            var versions = new List<KeyValuePair<Int16[], Func<bool>>>();
            // The base entry's check is always true, so TakeWhile yields at least one item and
            // Last never meets an empty sequence.
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)0, (Int16)0, (Int16)1 }, () => true));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)0, (Int16)9, (Int16)7 }, () => this.Satisfies_0_9_7()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)0, (Int16)9, (Int16)8 }, () => this.Satisfies_0_9_8()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)0, (Int16)9, (Int16)9 }, () => this.Satisfies_0_9_9()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)0, (Int16)9, (Int16)10 }, () => this.Satisfies_0_9_10()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)0, (Int16)9, (Int16)11 }, () => this.Satisfies_0_9_11()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)0, (Int16)9, (Int16)12 }, () => this.Satisfies_0_9_12()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)0, (Int16)9, (Int16)13 }, () => this.Satisfies_0_9_13()));

            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)0, (Int16)5 }, () => this.Satisfies_1_0_5()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)0, (Int16)8 }, () => this.Satisfies_1_0_8()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)0, (Int16)9 }, () => this.Satisfies_1_0_9()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)0, (Int16)10 }, () => this.Satisfies_1_0_10()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)0, (Int16)11 }, () => this.Satisfies_1_0_11()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)0, (Int16)12 }, () => this.Satisfies_1_0_12()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)0, (Int16)13 }, () => this.Satisfies_1_0_13()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)0, (Int16)14 }, () => this.Satisfies_1_0_14()));

            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)1, (Int16)0 }, () => this.Satisfies_1_1_0()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)1, (Int16)1 }, () => this.Satisfies_1_1_1()));

            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)2, (Int16)0 }, () => this.Satisfies_1_2_0()));

            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)3, (Int16)0 }, () => this.Satisfies_1_3_0()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)3, (Int16)1 }, () => this.Satisfies_1_3_1()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)3, (Int16)2 }, () => this.Satisfies_1_3_2()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)3, (Int16)3 }, () => this.Satisfies_1_3_3()));

            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)4, (Int16)0 }, () => this.Satisfies_1_4_0()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)4, (Int16)1 }, () => this.Satisfies_1_4_1()));
            versions.Add(new KeyValuePair<Int16[], Func<bool>>(new[] { (Int16)1, (Int16)4, (Int16)2 }, () => this.Satisfies_1_4_2()));

            // return the last version, for which all Tests are true
            return versions.TakeWhile(x => x.Value()).Last().Key;
        }

        /// <summary>
        /// Passes only when each listed name maps to a PlcVariable whose PlcProperty is not a
        /// DummyPlcProperty.
        /// </summary>
        public bool Satisfies_0_9_7()
        {
            var variablesToCheck = new[]
                {
                    "CycleStart",
                    "OpMode",
                    "Process",
                    "ProcessStatus",
                    "Filename",
                };

            // ToDictionary throws ArgumentException if two PlcVariables share a Name, so duplicate
            // names make this check throw rather than return false. The same holds for every check
            // built on ToDictionary.
            var counterCollection = this.Counters.Values.OfType<PlcVariable>().ToDictionary(x => x.Name);

            foreach (var variableName in variablesToCheck)
            {
                if (!counterCollection.TryGetValue(variableName, out var counter))
                {
                    if (variableName == "OpMode" && counterCollection.ContainsKey("IsRipMode") && counterCollection.ContainsKey("IsDryRunMode"))
                    {
                        continue;
                    }

                    return false;
                }

                // A variable that exists but is backed by a DummyPlcProperty fails the check just
                // like a missing one.
                if (counter.PlcProperty is DummyPlcProperty)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the 0.9.7 list plus ProgramEnd, but drops the OpMode fallback, so OpMode itself
        /// must be present here.
        /// </summary>
        public bool Satisfies_0_9_8()
        {
            var variablesToCheck = new[]
                {
                    "CycleStart",
                    "OpMode",
                    "Process",
                    "ProcessStatus",
                    "Filename",
                    "ProgramEnd"
                };

            var counterCollection = this.Counters.Values.OfType<PlcVariable>().ToDictionary(x => x.Name);

            foreach (var variableName in variablesToCheck)
            {
                if (!counterCollection.TryGetValue(variableName, out var counter))
                {
                    return false;
                }

                if (counter.PlcProperty is DummyPlcProperty)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds CharCount to the 0.9.8 list. The loop variable can be named var because var is only
        /// a contextual keyword.
        /// </summary>
        public bool Satisfies_0_9_9()
        {
            var variablesToCheck = new[]
                {
                    "CycleStart",
                    "OpMode",
                    "Process",
                    "ProcessStatus",
                    "Filename",
                    "ProgramEnd",
                    "CharCount"
                };

            var counterCollection = this.Counters.Values.OfType<PlcVariable>().ToDictionary(x => x.Name);

            foreach (var var in variablesToCheck)
            {
                if (!counterCollection.TryGetValue(var, out var counter))
                {
                    return false;
                }

                if (counter.PlcProperty is DummyPlcProperty)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks only the three machine-state names. GetVersion reaches this check only after
        /// every earlier check has passed, so the earlier requirements still apply.
        /// </summary>
        public bool Satisfies_0_9_10()
        {
            var variablesToCheck = new[]
                {
                    "MachineOn",
                    "MachineMoving",
                    "SpeedLimit",
                };

            var counterCollection = this.Counters.Values.OfType<PlcVariable>().ToDictionary(x => x.Name);

            foreach (var var in variablesToCheck)
            {
                if (!counterCollection.TryGetValue(var, out var counter))
                {
                    return false;
                }

                if (counter.PlcProperty is DummyPlcProperty)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Always passes, so any set that passes 0.9.10 also reaches 0.9.11.
        /// </summary>
        public bool Satisfies_0_9_11()
        {
            return true;
        }

        /// <summary>
        /// Same lookup pattern as the earlier checks, applied to a single name.
        /// </summary>
        public bool Satisfies_0_9_12()
        {
            var variablesToCheck = new[]
                {
                    "InchActive",
                };

            var counterCollection = this.Counters.Values.OfType<PlcVariable>().ToDictionary(x => x.Name);

            foreach (var var in variablesToCheck)
            {
                if (!counterCollection.TryGetValue(var, out var counter))
                {
                    return false;
                }

                if (counter.PlcProperty is DummyPlcProperty)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Requires the per-axis movement variables and DustCollectorOn, each present and not
        /// backed by a DummyPlcProperty.
        /// </summary>
        public bool Satisfies_0_9_13()
        {
            var variablesToCheck = new[]
                {
                    "MachineMovingXAxis",
                    "MachineMovingYAxis",
                    "DustCollectorOn",
                };

            var counterCollection = this.Counters.Values.OfType<PlcVariable>().ToDictionary(x => x.Name);

            foreach (var var in variablesToCheck)
            {
                if (!counterCollection.TryGetValue(var, out var counter))
                {
                    return false;
                }

                if (counter.PlcProperty is DummyPlcProperty)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fails when Errors.ErrorCharCount is empty, because needsErrorSpecification starts true
        /// and is recomputed only for a non-empty array. With entries, it fails if any entry is a
        /// DummyPlcProperty. The variable checks run only after this gate passes.
        /// </summary>
        public bool Satisfies_1_0_5()
        {
            var needsErrorSpecification = true;

            if (this.Errors.ErrorCharCount.Length != 0)
            {
                needsErrorSpecification = this.Errors.ErrorCharCount.Any(x => x is DummyPlcProperty);
            }

            if (needsErrorSpecification)
            {
                return false;
            }

            // OpModeState is required alongside OpMode, and OpMode has no fallback here.
            var variablesToCheck = new[]
                {
                    "CycleStart",
                    "OpMode", "OpModeState",
                    "Process",
                    "ProcessStatus",
                    "Filename",
                    "CharCount"
                };

            var counterCollection = this.Counters.Values.OfType<PlcVariable>().ToDictionary(x => x.Name);

            foreach (var var in variablesToCheck)
            {
                if (!counterCollection.TryGetValue(var, out var counter))
                {
                    return false;
                }

                if (counter.PlcProperty is DummyPlcProperty)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Works the opposite way to the other checks. A listed name that is absent does not fail
        /// it. It fails only when a listed name belongs to a PlcVariable backed by a
        /// DummyPlcProperty, so a Counters dictionary with none of these names passes.
        /// </summary>
        public bool Satisfies_1_0_8()
        {
            var fakedVariables = new[]
                {
                    "ProgramInstanceId",
                    "PartName",
                    "PiercePoints",
                    "CuttingLength",
                    "CuttingTime",
                    "MarkingTime"
                };

            if (this.Counters.Values.OfType<PlcVariable>().Where(x => x.PlcProperty is DummyPlcProperty).ToArray().Where(x => fakedVariables.Contains(x.Name)).ToList().Any())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike Satisfies_1_0_5, an empty ErrorFirst array passes, because Any over an empty
        /// array is false. Only a DummyPlcProperty entry in ErrorFirst makes it fail.
        /// </summary>
        public bool Satisfies_1_0_9()
        {
            var needsErrorSpecification = this.Errors.ErrorFirst.Any(x => x is DummyPlcProperty);
            var needsRemainingMisc = this.Counters.Values.OfType<PlcVariable>().Where(x => x.PlcProperty is DummyPlcProperty).ToArray();

            if (needsErrorSpecification)
            {
                return false;
            }

            return true;
        }

        public bool Satisfies_1_0_10()
        {
            return true;
        }

        /// <summary>
        /// Collects the PlcVariables whose Name is in the list and compares their count with the
        /// number of distinct needed names. For example, with only ProgramEnd present the counts
        /// are 1 against 2, so the check fails. Once the counts match, any match backed by a
        /// DummyPlcProperty still fails it.
        /// </summary>
        public bool Satisfies_1_0_11()
        {
            var neededVariables = new List<string>() 
                { 
                    "ProgramEnd", 
                    "ProgramInProgress"
                };

            List<string> uniqueVariables = neededVariables.Distinct().ToList();
            List<PlcVariable> counters = this.Counters.Values.OfType<PlcVariable>().Where(x => neededVariables.Contains(x.Name)).ToList().Distinct().ToList();
            
            if (uniqueVariables.Count != counters.Count)
            {
                return false;
            }

            if (counters.Any(x => x.PlcProperty is DummyPlcProperty))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same count-then-dummy pattern as Satisfies_1_0_11, applied to a single name.
        /// </summary>
        public bool Satisfies_1_0_12()
        {
            var neededVariables = new List<string>() 
                { 
                    "MachineIsLocked"
                };

            List<string> uniqueVariables = neededVariables.Distinct().ToList();
            List<PlcVariable> counters = this.Counters.Values.OfType<PlcVariable>().Where(x => neededVariables.Contains(x.Name)).ToList().Distinct().ToList();
            
            if (uniqueVariables.Count != counters.Count)
            {
                return false;
            }

            if (counters.Any(x => x.PlcProperty is DummyPlcProperty))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tests dictionary keys rather than PlcVariable names, and accepts a counter of any type
        /// under those keys, whatever property backs it.
        /// </summary>
        public bool Satisfies_1_0_13()
        {
            if (this.Counters.ContainsKey("MetaHeaders") && this.Counters.ContainsKey("PlasmaCurrent"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Always passes, so reaching 1.0.14 depends only on 1.0.13 and the checks before it.
        /// </summary>
        public bool Satisfies_1_0_14()
        {
            return true;
        }

        /// <summary>
        /// Requires MachineOn and MachineMoving again, this time through the count-based pattern of
        /// Satisfies_1_0_11.
        /// </summary>
        public bool Satisfies_1_1_0()
        {
            var neededVariables = new List<string>() 
                { 
                    "MachineOn",
                    "MachineMoving"
                };

            List<string> uniqueVariables = neededVariables.Distinct().ToList();
            List<PlcVariable> counters = this.Counters.Values.OfType<PlcVariable>().Where(x => neededVariables.Contains(x.Name)).ToList().Distinct().ToList();
            
            if (uniqueVariables.Count != counters.Count)
            {
                return false;
            }

            if (counters.Any(x => x.PlcProperty is DummyPlcProperty))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires SpeedLimit through the same count-based pattern; this is the last check that
        /// can fail.
        /// </summary>
        public bool Satisfies_1_1_1()
        {
            var neededVariables = new List<string>() 
                { 
                    "SpeedLimit"
                };

            List<string> uniqueVariables = neededVariables.Distinct().ToList();
            List<PlcVariable> counters = this.Counters.Values.OfType<PlcVariable>().Where(x => neededVariables.Contains(x.Name)).ToList().Distinct().ToList();
            
            if (uniqueVariables.Count != counters.Count)
            {
                return false;
            }

            if (counters.Any(x => x.PlcProperty is DummyPlcProperty))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This check and all the later ones always pass, so once 1.1.1 passes GetVersion returns
        /// {1, 4, 2}.
        /// </summary>
        public bool Satisfies_1_2_0()
        {
            return true;
        }

        public bool Satisfies_1_3_0()
        {
            return true;
        }

        public bool Satisfies_1_3_1()
        {
            return true;
        }

        public bool Satisfies_1_3_2()
        {
            return true;
        }

        public bool Satisfies_1_3_3()
        {
            return true;
        }

        public bool Satisfies_1_4_0()
        {
            return true;
        }

        public bool Satisfies_1_4_1()
        {
            return true;
        }

        public bool Satisfies_1_4_2()
        {
            return true;
        }
    }
}
