using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;

namespace Fenvovan.LORRERIX.DataAcquiring.Counters.CustomImplementation
{
    /// <summary>
    /// Values of the PLC variables a pattern names, "@" standing for the array index, e.g.
    /// ".sHli.astrText[@]". They come as one list in index order; elements the symbols leave out
    /// are not in it.
    /// </summary>
    public class SparseArrayCounter : ICustomCounter
    {
        public readonly PlcProperty[] Elements;

        public SparseArrayCounter(PlcProperty[] reverseIndex, string pattern)
        {
            // Names are compared upper-cased, as the PLC reports them.
            var regex = new Regex("^" + Regex.Escape(pattern.ToUpper()).Replace("@", @"(\d+)") + "$");
            Elements = reverseIndex
                .Where(x => x.Name != null && !(x is DummyPlcProperty) && !(x is PlcPropertyIntReturnValue))
                .Distinct()
                .Select(x => new { Property = x, Match = regex.Match(x.Name.ToUpper()) })
                .Where(x => x.Match.Success)
                .OrderBy(x => int.Parse(x.Match.Groups[1].Value))
                .Select(x => x.Property)
                .ToArray();
        }

        public object GetNextValue(BaseCounter c, BdeCollectorStep step, Errors errors)
        {
            var data = step.MachineState.ReadedData;
            var values = new EqualsList<object>();
            values.AddRange(Elements.Select(x => x.GetValue(data)));
            return values;
        }
    }

    /// <summary>
    /// Which of the laser assignment entries are set, one per entry of .sAdr2Com.asMap2Las.
    /// </summary>
    public class AsMap2LasCounter : SparseArrayCounter
    {
        public AsMap2LasCounter(PlcProperty[] reverseIndex) : base(reverseIndex, ".sAdr2Com.asMap2Las[@]")
        {
        }
    }

    /// <summary>
    /// Main relay state of every plasma power supply.
    /// </summary>
    public class PlasmaMainRelayCounter : SparseArrayCounter
    {
        public PlasmaMainRelayCounter(PlcProperty[] reverseIndex) : base(reverseIndex, ".sCom2Hmi.sCmd.sPlasma.asPowerSupply[@].bMainRelay")
        {
        }
    }

    /// <summary>
    /// The variables of the drilling unit under .sAdr2Com.sDrillGu, by member name, as
    /// {IsFake, Data}; IsFake is set when the PLC has none of them.
    /// </summary>
    public class DrillGuCounter : ICustomCounter
    {
        private const string Prefix = ".SADR2COM.SDRILLGU.";
        public readonly PlcProperty[] Variables;

        public DrillGuCounter(PlcProperty[] reverseIndex)
        {
            Variables = reverseIndex
                .Where(x => x.Name != null && !(x is DummyPlcProperty) && x.Name.ToUpper().StartsWith(Prefix))
                .Distinct()
                .ToArray();
        }

        public object GetNextValue(BaseCounter c, BdeCollectorStep step, Errors errors)
        {
            var data = step.MachineState.ReadedData;
            var values = Variables.ToDictionary(x => x.Name.Substring(Prefix.Length), x => x.GetValue(data));
            return new Dictionary<string, object> { { "IsFake", Variables.Length == 0 }, { "Data", values } };
        }
    }
}
