// Stands in for WMI's Win32_Service class as System.Management reaches it (ManagementObjectSearcher with
// "SELECT * FROM Win32_Service [WHERE Name='...']", ManagementObject "Win32_Service.Name=\"...\"" and its
// ChangeStartMode method), on the service control manager stand-in (see Services.cs).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementBaseObject
    {
        static readonly string[] StartModes = { "Boot", "System", "Auto", "Manual", "Disabled" };

        internal readonly string Name;

        internal ManagementBaseObject(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The Win32_Service property StartMode.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                // This stub serves only StartMode; the real ManagementBaseObject gives every
                // property of the WMI class and throws ManagementException only for a name the
                // class lacks.
                if (propertyName != "StartMode")
                {
                    throw new ManagementException("Not found: Win32_Service." + propertyName);
                }
                return StartModes[Services.StartType(Name).Value];
            }
        }
    }

    public class ManagementObject : ManagementBaseObject, IDisposable
    {
        static readonly Regex PathRegex = new Regex("^Win32_Service\\.Name=\"([^\"]+)\"$");
        static readonly string[] StartModes = { "Boot", "System", "Automatic", "Manual", "Disabled" };

        public ManagementObject(string path)
            : base(PathRegex.Match(path).Groups[1].Value)
        {
        }

        /// <summary>
        /// ChangeStartMode("Boot"|"System"|"Automatic"|"Manual"|"Disabled") writes the service's Start value. Returns
        /// 0 on success, 21 (invalid parameter) for another mode, 5 (service not found) as Win32_Service does.
        /// </summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            if (methodName != "ChangeStartMode")
            {
                throw new ManagementException("Method not found: Win32_Service." + methodName);
            }
            var service = Services.Find(Name);
            if (service == null)
            {
                throw new ManagementException("Not found: " + Name);
            }
            var mode = Array.IndexOf(StartModes, args[0] as string);
            if (mode < 0)
            {
                return 21u;
            }
            Services.SetStartType(service, mode);
            return 0u;
        }

        /// <summary>
        /// Does nothing in this stub, while the real ManagementObject releases its WMI object here.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementBaseObject>
    {
        readonly List<ManagementBaseObject> _objects;

        internal ManagementObjectCollection(IEnumerable<ManagementBaseObject> objects)
        {
            _objects = objects.ToList();
        }

        public IEnumerator<ManagementBaseObject> GetEnumerator()
        {
            return _objects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ManagementObjectSearcher
    {
        static readonly Regex QueryRegex = new Regex(@"^\s*SELECT\s+\*\s+FROM\s+Win32_Service(\s+WHERE\s+Name\s*=\s*'([^']*)')?\s*$", RegexOptions.IgnoreCase);

        readonly string _query;

        public ManagementObjectSearcher(string queryString)
        {
            _query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            // This stub accepts only SELECT * FROM Win32_Service with an optional WHERE Name='...'
            // and throws for anything else, whereas real WMI runs any valid WQL query.
            var match = QueryRegex.Match(_query);
            if (!match.Success)
            {
                throw new ManagementException("Invalid query: " + _query);
            }
            var names = Services.Names().Where(name => !match.Groups[1].Success || string.Equals(name, match.Groups[2].Value, StringComparison.OrdinalIgnoreCase));
            return new ManagementObjectCollection(names.Select(name => new ManagementBaseObject(name)));
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message)
            : base(message)
        {
        }
    }
}
