/*
 * Describes the XML settings of counter files and loads them from embedded resources or from disk.
 * A Settings holds symbols, PLC version text, machine-specific sections, prefetched variables and
 * a Counters block whose four lists are filled from repeated elements placed directly under
 * Counters. FromResources runs FromResource on each embedded resource whose name starts with the
 * same prefix ResourcesLoader filters on. XmlCounterHelpers.GetProperty resolves a counter's PLC
 * variable against an index and substitutes a DummyPlcProperty for optional counters whose
 * variable is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
    /// <summary>
    /// Named list type used as the Symbols property so each Symbol element becomes one XmlSymbol.
    /// </summary>
    public class Symbols : List<XmlSymbol>
    {
    }
    [XmlRoot(ElementName = "Settings")]
    public class Settings
  {
    /// <summary>
    /// Symbole aus dem TPY-File
    /// </summary>
    [XmlArray("Symbols")]
    [XmlArrayItem("Symbol")]
    public Symbols Symbols { get; set; }
    /// <summary>
    /// Einstellungen zur speziellen Behandlung von PLC-Versionen. Z.B bei Wechsel vom EOP3S auf das EOP4M
    /// </summary>
    [XmlElement(ElementName = "PlcVersion")]
    public string PlcVersionSettings { get; set; }
    /// <summary>
    /// Einstellungen zu den Counters vom Typ Error
    /// </summary>
    [XmlElement(ElementName = "Errors")]
    public XmlError ErrorSettings { get; set; }

    [XmlElement(ElementName = "Plasma")]
    public XmlPlasma PlasmaSettings { get; set; }

    [XmlElement(ElementName = "Oxy")]
    public XmlOxy OxySettings { get; set; }

    [XmlElement(ElementName = "Laser")]
    public XmlLaser LaserSettings { get; set; }

    [XmlElement(ElementName = "Punch")]
    public XmlPunch PunchSettings { get; set; }

    [XmlElement(ElementName = "PlcPrefetchedVariables")]
    public XmlPlcPrefetchedVariables PlcPrefetchedVariables { get; set; }
    /// <summary>
    /// Die eigentlichen Counter-Einstellungen.
    /// </summary>
    public Counters Counters { get; set; }
    #region static
    /// <summary>
    /// Versucht alle Counter aus den Resourcen zu laden.
    /// </summary>
    public static List<Settings> FromResources()
    {
      var prefix = "Fenvovan.LORRERIX.DataAcquiring.Config.Counters";
      // Each match is parsed eagerly by ToList; one resource that fails to deserialize makes the
      // whole call throw, and no match yields an empty list.
      return Assembly.GetExecutingAssembly().GetManifestResourceNames().Where(x =>
        x.StartsWith(prefix)
        ).ToArray().Select(x => FromResource(x)).ToList();
    }

    public static Settings FromResource(string resourceName)
    {
      XmlSerializer xs = new XmlSerializer(typeof(Settings));
      // An unknown resource name gives a null stream, which makes the StreamReader constructor
      // throw ArgumentNullException.
      using(Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
    using (StreamReader sr = new StreamReader(stream))      
    using (XmlReader xr = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
      {

        return (Settings)xs.Deserialize(xr);
      }
    }

    /// <summary>
    /// Same parsing as FromResource, but from a file path.
    /// </summary>
    public static Settings Deserialize(string fileName)
    {
      XmlSerializer xs = new XmlSerializer(typeof(Settings));
      using(StreamReader sr = new StreamReader(fileName))
      using (XmlReader xr = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
      {

          return (Settings)xs.Deserialize(xr);
      }
    }
#endregion
  }

  /// <summary>
  /// No wrapper elements: PlcCounter, CounterDelta, CounterIsZero and CustomCounter appear straight
  /// under Counters, and each list keeps its elements in document order.
  /// </summary>
  public class Counters
  {
    [XmlElement(ElementName = "PlcCounter")]
    public List<XmlPlcCounter> PlcCounters { get; set; }

    [XmlElement(ElementName = "CounterDelta")]
    public List<XmlCounterDelta> CounterDeltas { get; set; }

    [XmlElement(ElementName = "CounterIsZero")]
    public List<XmlCounterIsZero> CounterIsZeros { get; set; }

    [XmlElement(ElementName = "CustomCounter")]
    public List<XmlCustomCounter> CustomCounters { get; set; }
  }

    public static class XmlCounterHelpers
    {
        /// <summary>
        /// Example: an optional counter of Type "string" whose VariableName is not a key of
        /// plcIndex gets a DummyPlcProperty built with true as third argument; with any other Type
        /// that argument is false.
        /// </summary>
        public static PlcProperty GetProperty(XmlPlcCounter counter, UpperCaseDictionary<string, PlcProperty> plcIndex)
        {
            PlcProperty p = null;
            if (!plcIndex.ContainsKey(counter.VariableName))
            {
                if (counter.Optional)
                {
                    p = new DummyPlcProperty(counter.Type, counter.VariableName, counter.Type == "string");
                }
                else
                {
                    // A missing, non-optional variable stops resolution with an exception naming
                    // both the counter and the variable.
                    throw new Exception("Counter [" + counter.Name + "]. Property [" + counter.VariableName + "] does not exist and is not optional!");
                }
            }
            else
            {
                p = plcIndex[counter.VariableName];
            }
            return p;
        }
    }
}
