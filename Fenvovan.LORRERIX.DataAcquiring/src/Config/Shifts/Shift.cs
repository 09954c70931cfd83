using System;
using System.Linq;
using System.Xml.XPath;

namespace Fenvovan.LORRERIX.DataAcquiring.Config.Shifts
{
    /// <summary>
    /// Jedna zmiana
    /// </summary>
    public class Shift
    {
        /// <summary>
        /// Identyfikator zmiany
        /// </summary>
        public string ID { get; private set; }
        /// <summary>
        /// Poczatek zmiany
        /// </summary>
        public TimeSpan TimeFrom { get; private set; }
        /// <summary>
        /// Koniec zmiany
        /// </summary>
        public TimeSpan TimeTo { get; private set; }

        /// <summary>
        /// Tworzy obiekt na podstawie parametrów odczytanych z konfiguracji
        /// </summary>
        public Shift(XPathNavigator navigator)
        {
            // A missing attribute evaluates to an empty string, which ParseTime then rejects.
            ID = (string)navigator.Evaluate("string(@id)");
            TimeFrom = ParseTime((string)navigator.Evaluate("string(@from)"));
            TimeTo = ParseTime((string)navigator.Evaluate("string(@to)"));
        }

        /// <summary>
        /// Konwersja czasu na obiekt typy TimeSpan
        /// </summary>
        private TimeSpan ParseTime(string timeString)
        {
            try
            {
                // Expects "H:mm", for example "7:30" gives 07:30. Any further ":ss" part is
                // ignored. Input without a colon fails on parts[1] and gets the wrapped message.
                string[] parts = timeString.Split(':');
                int hour = int.Parse(parts[0]);
                int minute = int.Parse(parts[1]);
                return new TimeSpan(hour, minute, 0);
            }
            catch
            {
                throw new Exception(String.Format("Failed to parse '{0}' as shift time.", timeString));
            }
        }

        /// <summary>
        /// Sprawdza, czy podany czas należy do zmiany.
        /// </summary>
        public bool Belongs(TimeSpan time)
        {
            // From is inclusive and To is exclusive. When To is not after From, the shift wraps
            // past midnight: 22:00–06:00 contains 23:00 and 05:00. When From equals To, every time
            // matches.
            if (TimeTo > TimeFrom)
                return (time >= TimeFrom) && (time < TimeTo);
            else
                return (time >= TimeFrom) || (time < TimeTo);

        }

    }
}
