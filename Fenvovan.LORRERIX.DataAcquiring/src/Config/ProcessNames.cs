/*
 * Loads an XML resource list and maps each resource id to a key of process number and mode number,
 * with the resource text as value. Deserialize reads the file with XmlSerializer. SplitId splits
 * an id into a letter part and a digit part and translates the letters through ProcessDict.
 * ProcessNamesAsDict combines the two and silently skips ids it cannot parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using Fenvovan.LORRERIX.DataAcquiring.Counters.CustomImplementation;
using System.Text.RegularExpressions;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
    [XmlRoot(ElementName = "hmi-resources")]
    public class ProcessNames
    {
        [XmlElement("resource")]
        public List<Resource> Resources { get; set; }

        public static ProcessNames Deserialize(string fileName)
        {
            var serializer = new XmlSerializer(typeof(ProcessNames));

            using (var reader = new StreamReader(fileName))
            {
                return (ProcessNames)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Lookup uses the default case-sensitive comparer, so ids must use exactly these
        /// spellings.
        /// </summary>
        public static Dictionary<string, Int16> ProcessDict = new Dictionary<string,short>
        {
            {"Plasma", 2},
            {"Oxyfuel", 1},
            {"Laser", 10},
            {"PlasmaMarking", 6},
            {"Drill", 9},
            {"Grind", 13},
            {"Vacublast", 19},
            {"Changeover", 24}
        };

        public static ProcessWithModeNumber SplitId(string id)
        {
            var pattern = @"([a-zA-Z]+)(\d+)";
            // Because the pattern has capture groups, Regex.Split keeps the captured parts:
            // "Plasma12" yields "", "Plasma", "12", "", and filtering blanks leaves two parts,
            // giving key (2, 12).
            var splitted = Regex.Split(id, pattern).Where(x => !String.IsNullOrWhiteSpace(x)).ToArray();

            // Extra text such as "Plasma12x" or "A1B2" leaves more than two parts and is rejected.
            if (splitted.Length != 2)
            {
                throw new Exception("Unsupported processName format");
            }

            // An unknown name throws KeyNotFoundException; digits above 32767 overflow Int16 and
            // throw too.
            var processName = ProcessDict[splitted[0]];
            var modeNumber = Convert.ToInt16(splitted[1]);

            return new ProcessWithModeNumber(processName, modeNumber);
        }

        /// <summary>
        /// Wydziela nazwy procesów i id z zawartości podanego pliku i zwraca dictionary,
        /// w którym kluczem są informacje o procesie, a wartością nazwa procesu np
        ///  200, 78 -> R-505
        ///  
        /// 200 - proces
        /// 78 - numer recipe
        /// </summary>
        public static Dictionary<ProcessWithModeNumber, string> ProcessNamesAsDict(string filename)
        {
            var resources = Deserialize(filename).Resources;
            var result = new Dictionary<ProcessWithModeNumber, string>();

            foreach (var resource in resources)
            {
                try
                {
                    var key = SplitId(resource.Id);
                    // Indexer assignment means a later resource with an equal key replaces the
                    // earlier value.
                    result[key] = resource.Value;
                }
                catch (Exception)
                {
                    //nieudane parsowanie - wartości nie wyczytujemy
                }
            }

            return result;
        }
    }
}
