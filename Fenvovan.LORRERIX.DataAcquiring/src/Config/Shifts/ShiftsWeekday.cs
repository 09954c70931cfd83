using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;

namespace Fenvovan.LORRERIX.DataAcquiring.Config.Shifts
{
    /// <summary>
    /// Konfiguracja zmien w danym dniu
    /// </summary>
    public class ShiftsWeekday
    {

        /// <summary>
        /// Lista zmian w danym dniu
        /// </summary>
        public List<Shift> Shifts { get; private set; }

        /// <summary>
        /// Tworzy nowy obiekt na podstawie konfiguracji
        /// </summary>
        public ShiftsWeekday(XPathNavigator navigator, ShiftsWeekday previous)
        {
            // A null navigator means the day element is absent. The previous day's list is shared
            // as the same instance, not copied. For the first day the list is empty.
            if (navigator == null)
            {
                if (previous != null)
                {
                    Shifts = previous.Shifts;
                    return;
                }
                else
                {
                    Shifts = new List<Shift>();
                    return;
                }
            }

            // Only direct shift children are read, kept in document order.
            XPathNodeIterator nodes = navigator.Select("shift");
            Shifts = new List<Shift>();
            while (nodes.MoveNext())
            {
                Shifts.Add(new Shift(nodes.Current));
            }

        }

        /// <summary>
        /// Odnalezienie zmiany dla czasu w tym dniu
        /// </summary>
        public string FindShift(TimeSpan time)
        {
            // The first matching shift wins, so document order decides between overlapping shifts.
            // Returns null when nothing matches.
            foreach (Shift shift in Shifts)
            {
                if (shift.Belongs(time))
                    return shift.ID;
            }
            return null;
        }

    }
}
