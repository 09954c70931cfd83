/*
 * Turns raw sample bytes into values. PlcVariable and PlcVariableArray read properties from
 * step.MachineState.ReadedData, while IsZero and Delta wrap another BaseCounter, evaluate it first
 * and then test or difference its result. Because the wrappers hold any BaseCounter, counters
 * nest, for example an IsZero over a Delta over a PlcVariable. Delta finds its earlier value in
 * step.Collected.Data under the wrapped counter's Name, so that name is the key joining one step
 * to the next. When a result has a type a wrapper does not handle, the message goes to ErrorAction
 * if it is set, and then an exception is thrown.
 */
using System;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector.GlobalControl;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector.CounterTypes
{
        public class PlcVariable : BaseCounter
        {
            /// <summary>
            /// Assigned in the constructor and fixed afterwards, since the setter is private.
            /// </summary>
            public PlcProperty PlcProperty { get; private set; }

            public PlcVariable(string name, Type type, PlcProperty property)
            {
                Name = name;
                Type = type;
                PlcProperty = property;
            }

            /// <summary>
            /// Defaults to false, so strings come back unchanged unless this is set after
            /// construction.
            /// </summary>
            public bool ForceNumericValue { get; set; }

            /// <summary>
            /// Only string results are converted, via ParseValue, when ForceNumericValue is set.
            /// All other values are returned as read.
            /// </summary>
            public override object Evaluate(BaseCounter counter, BdeCollectorStep step)
            {
                var obj = PlcProperty.GetValue(step.MachineState.ReadedData);
                if (obj is string && ForceNumericValue)
                {
                    return ((string) obj).ParseValue();
                }
                return obj;
            }
        }

        public class PlcVariableArray : BaseCounter
        {
            public PlcProperty[] PlcProperties { get; private set; }
            public PlcVariableArray(string name, Type type, PlcProperty[] properties)
            {
                Name = name;
                Type = type;
                PlcProperties = properties;
            }

            /// <summary>
            /// One value per property, in the same order as PlcProperties.
            /// </summary>
            public override object Evaluate(BaseCounter counter, BdeCollectorStep step)
            {
                // A new array is made on each call, so arrays returned for earlier steps are never
                // overwritten.
                var objects = new object[PlcProperties.Length];
                for (int i = 0; i < objects.Length; i++)
                {
                    objects[i] = PlcProperties[i].GetValue(step.MachineState.ReadedData);
                }
                return objects;
            }
        }


        public class IsZero : BaseCounter
        {
            public BaseCounter Variable { get; set; }

            public IsZero(string name, BaseCounter variable)
            {
                Name = name;
                Variable = variable;
            }

            /// <summary>
            /// Supports int, double, float, short, byte and bool, where false counts as zero. Any
            /// other type is reported and throws.
            /// </summary>
            public override object Evaluate(BaseCounter counter, BdeCollectorStep step)
            {
                // The checks match the exact boxed type, so a long or uint result fails every test
                // and falls through to the error below.
                var res = Variable.Evaluate(counter, step);
                if (res is int)
                {
                    return (((int) res) == 0);
                }
                if (res is double)
                {
                    // The comparison is exact, so 0.0 and -0.0 count as zero but 1e-9 does not.
                    return (((double) res) == 0);
                }
                if (res is float)
                {
                    return (((float) res) == 0);
                }
                if (res is short)
                {
                    return (((short) res) == 0);
                }
                if (res is byte)
                {
                    return (((byte) res) == 0);
                }
                if (res is bool)
                {
                    return !((bool) res);
                }
                var msg = string.Format("Unknown IsZero type ([{0}:{1}]=:{2})", Variable.Name, res.GetType(), res);
                if (ErrorAction != null)
                    ErrorAction(msg);
                throw new Exception(msg);
            }
        }

        public class Delta : BaseCounter
        {
            /// <summary>
            /// These typed zeros are the first delta. They keep the first result the same type as
            /// later ones, for example int 0 before int differences.
            /// </summary>
            private readonly int intConst = 0;
            private readonly double doubleConst = 0;
            private readonly float floatConst = 0;
            private readonly short shortConst = 0;

            public BaseCounter Variable { get; set; }

            public Delta(string name, BaseCounter variable)
            {
                Name = name;
                Variable = variable;
            }

            public override object Evaluate(BaseCounter counter, BdeCollectorStep step)
            {
                // The wrapped counter runs on every step, including the first, before the stored
                // value is looked up.
                var res = Variable.Evaluate(counter, step);
                // With no earlier value collected, the delta is zero of the current type, or true
                // for bool.
                if (!step.Collected.Data.ContainsKey(Variable.Name))
                {
                    // Unlike in IsZero, there is no byte branch here, so a byte result goes to the
                    // error below.
                    if (res is int)
                    {
                        return intConst;
                    }
                    if (res is double)
                    {
                        return doubleConst;
                    }
                    if (res is float)
                    {
                        return floatConst;
                    }
                    if (res is short)
                    {
                        return shortConst;
                    }
                    if (res is bool)
                    {
                        return true;
                    }

                    var msg = string.Format("Unknown delta type; {0}:{1}", res, Variable.Name);
                    if (ErrorAction != null)
                        ErrorAction(msg);
                    throw new Exception(msg);
                }
                else
                {
                    // The indexer cannot miss here because ContainsKey was checked above. For
                    // example, a stored int 120 and a current int 125 give 5.
                    var lastRead = step.Collected.Data[Variable.Name];
                    var currentRead = res;
                    if (currentRead is int)
                    {
                        var current = ((int) currentRead) ;
                        // The stored value is cast to the current value's type, so both must have
                        // the same type or the cast throws.
                        var last = (int) lastRead;
                        return current - last;
                    }
                    else if (currentRead is double)
                    {
                        var current = ((double) currentRead) ;
                        var last = (double) lastRead;
                        // For example, 2.5 stored and 4.0 read give 1.5.
                        return current - last;
                    }
                    else if (currentRead is float)
                    {
                        var current = ((float) currentRead);
                        var last = (float) lastRead;
                        // The result stays float, because float minus float is float in C#.
                        return current - last;
                    }
                    else if (currentRead is short)
                    {
                        var current = ((short) currentRead);
                        var last = (short) lastRead;
                        // Short subtraction yields int, so the result is cast back to short. For
                        // example, 5 - 8 gives -3 as a short.
                        return (short)(current - last);
                    }
                    else if (currentRead is bool)
                    {
                        // For example, false then true gives true, and true then true gives false.
                        var current = ((bool) currentRead);
                        var last = (bool) lastRead;
                        // True exactly when the flag flipped since the last collected value.
                        return current ^ last;
                    }

                    // Reached for any other current type, such as byte, long or string, with the
                    // current value placed in the message.
                    var msg = string.Format("Unknown delta type; {0}:{1}", res, Variable.Name);
                    if (ErrorAction != null)
                        ErrorAction(msg);
                    throw new Exception(msg);
                }
            }
        }
}
