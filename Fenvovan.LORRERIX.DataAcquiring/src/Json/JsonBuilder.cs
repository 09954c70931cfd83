/*
 * Builds JSON text by appending directly into one shared StringBuilder, which ToJson returns as it
 * stands. Each constructor writes its argument as the first value, and later Append calls add text
 * right after it, so the output's structure follows the order of calls. AppendList and AppendDict
 * choose an encoding from each item's runtime type and recurse into nested lists and dictionaries,
 * while nested IJson objects are inlined through their own ToJson. Machine and torch status
 * records are flattened into small objects with fixed keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using System.Globalization;

namespace Fenvovan.LORRERIX.DataAcquiring.Json
{
    public class JsonBuilder : IJson
    {
        
        /// <summary>
        /// The pairs are written in argument order as one JSON object.
        /// </summary>
        public JsonBuilder(params KeyValuePair<string, object>[] dict)
        {
            AppendDict(dict);
        }

        public JsonBuilder(Dictionary<string, object> dict)
        {
            AppendDict(dict);
        }

        public JsonBuilder(List<object> list)
        {
            AppendList(list);
        }


        /// <summary>
        /// Writes a JSON array of numbers, so {1, -2, 3} becomes [1, -2, 3] and an empty array
        /// becomes [].
        /// </summary>
        public void AppendShortArray(Int16[] data)
        {
            sb.Append('[');
            if (data.Length > 0)
            {
                sb.Append(data[0]);
            }
            // Starting at index 1 puts the separator before every element except the first.
            for (int i = 1; i < data.Length; i++)
            {
                sb.Append(Comma);
                sb.Append(data[i]);
            }
            sb.Append(']');
        }

        /// <summary>
        /// Writes a JSON array, encoding each item by its runtime type with the first matching
        /// branch winning, so an ICollection of pairs, including Dictionary&lt;string, object&gt;,
        /// becomes an object before any later test runs.
        /// </summary>
        public void AppendList(System.Collections.Generic.List<object> list)
        {
            bool isNotFirst = false;

            sb.Append('[');
            foreach (var item in list)
            {
                // isNotFirst is set only after this check, so only the first item has no leading
                // separator.
                if (isNotFirst)
                    sb.Append(Comma);
                isNotFirst = true;

                // Int16 goes through AppendInt and stays 5, but a Byte goes through AppendDouble,
                // so 5 becomes 5.000000. Int32, long, float and other unmatched items reach the
                // final branch and throw, and a null item throws NullReferenceException from
                // GetType.
                if (item is ICollection<KeyValuePair<string, object>>)
                    AppendDict(item as ICollection<KeyValuePair<string, object>>);
                else if (item is PlasmaStatus)
                {
                    // Each status type becomes an object with TourchNum and Start, plus the fields
                    // of its own kind.
                    var ps = (PlasmaStatus) item;
                    AppendParams(
                        new KeyValuePair<string, object>("TourchNum", ps.Index),
                        new KeyValuePair<string, object>("Start", ps.Start),
                        new KeyValuePair<string, object>("MainRelay", ps.MainRelay),
                        new KeyValuePair<string, object>("AnalogCurrent", ps.AnalogCurrent)
                        );
                }
                else if (item is OxyStatus)
                {
                    var ps = (OxyStatus)item;
                    AppendParams(
                        new KeyValuePair<string, object>("TourchNum", ps.Index),
                        new KeyValuePair<string, object>("Start", ps.Start),
                        new KeyValuePair<string, object>("FlameOn", ps.FlameOn)
                        );
                }
                else if (item is LaserStatus)
                {
                    var ps = (LaserStatus)item;
                    AppendParams(
                        new KeyValuePair<string, object>("TourchNum", ps.Index),
                        new KeyValuePair<string, object>("Start", ps.Start),
                        new KeyValuePair<string, object>("LaserIsOn", ps.LaserIsOn),
                        new KeyValuePair<string, object>("LaserIsReady", ps.LaserIsReady),
                        new KeyValuePair<string, object>("Power", ps.Power),
                        new KeyValuePair<string, object>("Frequency", ps.Frequency)
                        );
                }
                else if (item is PunchStatus)
                {
                    var ps = (PunchStatus)item;
                    AppendParams(
                        new KeyValuePair<string, object>("TourchNum", ps.Index),
                        new KeyValuePair<string, object>("Start", ps.Start)
                        );
                }
                else if (item is System.Collections.Generic.List<object>)
                    AppendList(item as System.Collections.Generic.List<object>);
                else if (item is string)
                    AppendString(item as string);
                else if (item is Int16)
                    AppendInt((Int16)item);
                else if (item is Int16[])
                    AppendShortArray((Int16[])item);
                else if (item is IJson)
                    sb.Append((item as IJson).ToJson());
                else if (item is double)
                    AppendDouble((double)item);
                else if (item is Byte)
                    AppendDouble((Byte)item);
                else if (item is Boolean)
                    AppendBool((Boolean)item);
                else
                    throw new NotImplementedException(String.Format("Json implementation dees not cover [{0}]", item.GetType()));
            }

            sb.Append(']');
        }

        /// <summary>
        /// Appends an object right after whatever sb already holds, which makes it usable after
        /// construction.
        /// </summary>
        public void AppendParams(params KeyValuePair<string, object>[] dict)
        {
            AppendDict(dict);
        }

        /// <summary>
        /// Writes pairs in enumeration order with each key placed between quotes as given, so a
        /// pair array with a repeated key writes that key twice.
        /// </summary>
        public void AppendDict(ICollection<KeyValuePair<string, object>> dict)
        {
            bool isNotFirst = false;

            sb.Append('{');
            foreach (var element in dict)
            {
                if (isNotFirst)
                    sb.Append(Comma);
                sb.Append('"');
                sb.Append(element.Key);
                sb.Append('"');
                sb.Append(':');
                isNotFirst = true;

                // A null value becomes the null literal and skips the dispatch, because every
                // later branch needs a non-null value.
                if (element.Value == null)
                {
                    sb.Append(Null);
                    continue;
                }

                // Branch order matters here: List<object> and Int16[] are also IList, and
                // MachineStatus, IJson and PlcOperationMode are tested before the IList fallback.
                // A TimeSpan becomes its total seconds, so 90 seconds gives 90.000000, a
                // PlcOperationMode is written as its integer value, and anything unmatched is
                // written by its ToString().
                if (element.Value is double)
                    AppendDouble((double) element.Value);
                else if (element.Value is float)
                    AppendFloat((float)element.Value);
                else if (element.Value is Dictionary<string, object>)
                    AppendDict(element.Value as Dictionary<string, object>);
                else if (element.Value is KeyValuePair<string, object>[])
                    AppendDict(element.Value as KeyValuePair<string, object>[]);
                else if (element.Value is IList<KeyValuePair<string, object>>)
                    AppendDict(element.Value as IList<KeyValuePair<string, object>>);
                else if (element.Value is bool)
                    sb.Append((bool) element.Value ? True : False);
                else if (element.Value is DateTime)
                {
                    sb.Append('"');
                    // ToUniversalTime treats a value of unspecified kind as local time.
                    var dateTime = ((DateTime)element.Value).ToUniversalTime();
                    // The escaped colons stay literal instead of taking the culture's time
                    // separator, and fff keeps the milliseconds.
                    var value = dateTime.ToString("yyyy-MM-ddTHH\\:mm\\:ss.fff");
                    sb.Append(value);
                    sb.Append('"');
                }
                else if (element.Value is TimeSpan)
                    AppendDouble(((TimeSpan)element.Value).TotalSeconds);
                else if (element.Value is string)
                    AppendString(element.Value as string);
                else if (element.Value is System.Collections.Generic.List<object>)
                    AppendList(element.Value as System.Collections.Generic.List<object>);
                else if (element.Value is Int16[])
                    AppendShortArray((Int16[])element.Value);
                else if (element.Value is MachineStatus)
                {
                    // Process is written as the enum member's name, not its number.
                    var machineStatus = (MachineStatus) element.Value;
                    AppendDict(new Dictionary<string, object>
                                   {
                                       {"Process", machineStatus.MachineStatusEnum.ToString()},
                                       {"Manual", machineStatus.Manual},
                                       {"Tehnology", machineStatus.Technology}
                                   });
                }
                else if (element.Value is IJson)
                    sb.Append((element.Value as IJson).ToJson());
                else if (element.Value is PlcOperationMode)
                    sb.Append((int) element.Value);
                else if (element.Value is System.Collections.IList)
                    AppendList((element.Value as System.Collections.IList).Cast<object>().ToList());
                else sb.Append(element.Value);
            }

            sb.Append('}');
        }


        /// <summary>
        /// JSON has no NaN or infinity literal, so those become null. Other values use invariant
        /// culture with exactly six decimals, so 3.14159265 gives 3.141593 and 2 gives 2.000000 on
        /// any machine.
        /// </summary>
        public void AppendDouble(double value)
        {
            if (double.IsNaN(value) || double.IsPositiveInfinity(value) || double.IsNegativeInfinity(value))
            {
                sb.Append(Null);
                return;
            }
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0:0.000000}", value);
        }

        /// <summary>
        /// Follows the same rules as AppendDouble, formatting the float itself, so 0.1f prints as
        /// 0.100000.
        /// </summary>
        public void AppendFloat(float value)
        {
            if (Single.IsNaN(value) || Single.IsPositiveInfinity(value) || Single.IsNegativeInfinity(value))
            {
                sb.Append(Null);
                return;
            }
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0:0.000000}", value);
        }

        public void AppendString(string value)
        {
            // A null string is written as the null literal, not as an empty quoted string.
            if (value == null)
            {
                sb.Append(Null);
                return;
            }

            // Backslashes must be doubled first, or the backslashes added for tabs, quotes and
            // the other control characters would be doubled again. Those others, such as
            // newlines, become \u escapes.
            var safeStr = value.Replace("\\", "\\\\");
            safeStr = safeStr.Replace("\t", "\\t");
            safeStr = safeStr.Replace("\"", "\\\"");
            safeStr = Regex.Replace(safeStr, "[\\x00-\\x1f]", x => "\\u" + ((int)x.Value[0]).ToString("x4"));
            sb.Append("\"");
            sb.Append(safeStr);
            sb.Append("\"");
        }

        /// <summary>
        /// Also receives Int16 items from AppendList, widened to int.
        /// </summary>
        public void AppendInt(int value)
        {
            sb.Append(value);
        }

        public void AppendBool(bool value)
        {
            sb.Append(value ? "true" : "false");
        }

        /// <summary>
        /// Returns everything appended so far without clearing sb, and this text is what gets
        /// inlined when a builder sits inside another builder's list or dictionary.
        /// </summary>
        public string ToJson()
        {
            return sb.ToString();
        }

        /// <summary>
        /// Comma has a trailing space, so separators print as ", ", and these arrays are shared by
        /// all instances.
        /// </summary>
        static readonly char[] Comma = ", ".ToCharArray();
        static readonly char[] Null = "null".ToCharArray();
        static readonly char[] True = "true".ToCharArray();
        static readonly char[] False = "false".ToCharArray();

        /// <summary>
        /// The field is public, so outside code can read or append to the text directly.
        /// </summary>
        public StringBuilder sb = new StringBuilder();
    }
}
