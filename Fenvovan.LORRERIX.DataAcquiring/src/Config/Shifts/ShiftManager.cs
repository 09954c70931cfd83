/*
 * Reads a weekly shift configuration from XML and answers which numeric shift id covers a given
 * moment. LoadConfig builds seven ShiftsWeekday entries in Monday-to-Sunday order. Each entry
 * receives the one before it, so a day missing from the file reuses the previous day's shift list.
 * FindShift indexes this list after converting DayOfWeek so that Monday is 0. GetShiftIDs gathers
 * the distinct ids across all days.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using System.Xml;

namespace Fenvovan.LORRERIX.DataAcquiring.Config.Shifts
{
    /// <summary>
    /// Wyszukuje zmiany na podstawie konfiguracji
    /// </summary>
    public class ShiftManager
    {
        /// <summary>
        /// Lista dni z konfiguracją zmian
        /// </summary>
        private List<ShiftsWeekday> Weekdays { get; set; }

        /// <summary>
        /// Inicjuje i wczytuje konfigurację z pliku
        /// </summary>
        public ShiftManager(string configFile)
        {
            LoadConfig(configFile);
        }

        /// <summary>
        /// Wczytanie konfiguracji
        /// </summary>
        private void LoadConfig(string configFile)
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities referenced by
                // the file.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(configFile);
                XPathNavigator navigator = xmlDocument.DocumentElement.CreateNavigator();
                // If there is no shifts element, navigator becomes null and the first LoadWeekday
                // throws, which is then wrapped below.
                navigator = navigator.SelectSingleNode("shifts");

                Weekdays = new List<ShiftsWeekday>();
                // Order matters because FindShift indexes by position and each day inherits from
                // the day added before it.
                LoadWeekday(navigator, "monday");
                LoadWeekday(navigator, "tuesday");
                LoadWeekday(navigator, "wednesday");
                LoadWeekday(navigator, "thursday");
                LoadWeekday(navigator, "friday");
                LoadWeekday(navigator, "saturday");
                LoadWeekday(navigator, "sunday");
            }
            catch (Exception exc)
            {
                // Every load failure surfaces as this one exception type, with the cause kept as
                // the inner exception.
                throw new Exception(String.Format("Error reading Global Reporter configuration from {0}", configFile), exc);
            }

        }

        /// <summary>
        /// Wczytanie jeden dzień
        /// </summary>
        private void LoadWeekday(XPathNavigator navigator, string nodeName)
        {
            XPathNavigator newNav = navigator.SelectSingleNode(nodeName);
            // Monday has no predecessor, so if its node is missing it gets an empty list and finds
            // no shift.
            ShiftsWeekday previousWeek = null;
            if (Weekdays.Count > 0)
            {
                previousWeek = Weekdays[Weekdays.Count - 1];
            }
            var weekday = new ShiftsWeekday(newNav, previousWeek);
            Weekdays.Add(weekday);
        }

        /// <summary>
        /// Odnalezienie zmiany o czasie podanym
        /// </summary>
        public int FindShift(DateTime dateTime)
        {
            int dayOfWeek = (int)dateTime.DayOfWeek;
            // DayOfWeek runs from Sunday = 0 to Saturday = 6; (0 + 6) % 7 = 6 puts Sunday last,
            // and (1 + 6) % 7 = 0 puts Monday first.
            dayOfWeek = (dayOfWeek + 6) % 7; //shift by 1 day
            ShiftsWeekday shifts = Weekdays[dayOfWeek];

            TimeSpan time = dateTime.TimeOfDay;
            String shift = shifts.FindShift(time);

            // A time covered by no shift returns 0; a non-numeric shift id makes Int32.Parse
            // throw.
            if (String.IsNullOrWhiteSpace(shift))
                return 0;
            return Int32.Parse(shift);
        }

        /// <summary>
        /// Pobranie listy zmian
        /// </summary>
        public List<int> GetShiftIDs()
        {
            List<int> result = new List<int>();
            foreach (ShiftsWeekday day in Weekdays)
            {
                foreach (Shift shift in day.Shifts)
                {
                    int id = Int32.Parse(shift.ID);
                    // Days that inherited a list share the same shifts, and ids repeated across
                    // days are added once; the result is sorted ascending.
                    if (!result.Contains(id))
                    {
                        result.Add(id);
                    }
                }

            }
            result.Sort();
            return result;
        }
    }
}
