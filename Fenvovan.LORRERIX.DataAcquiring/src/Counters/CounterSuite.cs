using System.Collections.Generic;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Counters.CustomImplementation;

namespace Fenvovan.LORRERIX.DataAcquiring.Counters
{
    /// <summary>
    /// Fills a connector's counters from the PLC symbols and tells the error layout and version.
    /// </summary>
    public interface ICounterSuite
    {
        Errors Errors { get; }
        short[] Version { get; }

        void Init(UpperCaseDictionary<string, PlcProperty> plcIndex, PlcProperty[] reverseIndex, Dictionary<ProcessWithModeNumber, string> processNames);

        IEnumerable<PlcProperty> ListLiveVariables();
    }

    /// <summary>
    /// A counter that keeps its own state between steps.
    /// </summary>
    public interface ICustomCounter
    {
        object GetNextValue(BaseCounter c, BdeCollectorStep step, Errors errors);
    }

    /// <summary>
    /// Index range of a PLC array: Length elements from Start.
    /// </summary>
    public class ArrayInfo
    {
        public readonly int Start;
        public readonly int Length;

        public ArrayInfo(int start, int length)
        {
            Start = start;
            Length = length;
        }
    }

    /// <summary>
    /// The PLC variables that hold the version, one per part.
    /// </summary>
    public class PlcVersion
    {
        public readonly int Count;
        public readonly PlcProperty[] PlcVersionParts;

        public PlcVersion(int count, PlcProperty[] plcVersionParts)
        {
            Count = count;
            PlcVersionParts = plcVersionParts;
        }
    }

    /// <summary>
    /// The PLC's error slots: slot i is made of entry i of every array.
    /// </summary>
    public class Errors
    {
        public readonly int Count;
        public readonly PlcProperty[] ErrorClass;
        public readonly PlcProperty[] ErrorId;
        public readonly PlcProperty[] ErrorCharCount;
        public readonly PlcProperty[] ErrorFirst;
        public readonly PlcProperty[] ErrorSecond;
        public readonly PlcProperty[] ErrorMsgString;
        public readonly PlcProperty[] ErrorValid;
        public readonly PlcProperty[] ErrorFlags;
        public readonly PlcProperty[] ErrorLevel;

        public Errors(int count, PlcProperty[] errorClass, PlcProperty[] errorId, PlcProperty[] errorCharCount, PlcProperty[] errorFirst,
            PlcProperty[] errorSecond, PlcProperty[] errorMsgString, PlcProperty[] errorValid, PlcProperty[] errorFlags, PlcProperty[] errorLevel)
        {
            Count = count;
            ErrorClass = errorClass;
            ErrorId = errorId;
            ErrorCharCount = errorCharCount;
            ErrorFirst = errorFirst;
            ErrorSecond = errorSecond;
            ErrorMsgString = errorMsgString;
            ErrorValid = errorValid;
            ErrorFlags = errorFlags;
            ErrorLevel = errorLevel;
        }
    }

    /// <summary>
    /// Signals of the plasma torches, one entry per torch.
    /// </summary>
    public class Plasma
    {
        public static readonly Plasma Empty = new Plasma(0, new PlcProperty[0], new PlcProperty[0], new PlcProperty[0]);

        public readonly int Count;
        public readonly PlcProperty[] Start;
        public readonly PlcProperty[] MainRelay;
        public readonly PlcProperty[] AnalogCurrent;

        public Plasma(int count, PlcProperty[] start, PlcProperty[] mainRelay, PlcProperty[] analogCurrent)
        {
            Count = count;
            Start = start;
            MainRelay = mainRelay;
            AnalogCurrent = analogCurrent;
        }
    }

    /// <summary>
    /// Signals of the oxy-fuel torches, one entry per torch.
    /// </summary>
    public class Oxy
    {
        public static readonly Oxy Empty = new Oxy(0, new PlcProperty[0], new PlcProperty[0]);

        public readonly int Count;
        public readonly PlcProperty[] Start;
        public readonly PlcProperty[] FlameOn;

        public Oxy(int count, PlcProperty[] start, PlcProperty[] flameOn)
        {
            Count = count;
            Start = start;
            FlameOn = flameOn;
        }
    }

    /// <summary>
    /// Signals of the laser heads, one entry per head.
    /// </summary>
    public class Laser
    {
        public static readonly Laser Empty = new Laser(0, new PlcProperty[0], new PlcProperty[0], new PlcProperty[0], new PlcProperty[0], new PlcProperty[0]);

        public readonly int Count;
        public readonly PlcProperty[] Start;
        public readonly PlcProperty[] LaserIsOn;
        public readonly PlcProperty[] LaserIsReady;
        public readonly PlcProperty[] Power;
        public readonly PlcProperty[] Frequency;

        public Laser(int count, PlcProperty[] start, PlcProperty[] laserIsOn, PlcProperty[] laserIsReady, PlcProperty[] power, PlcProperty[] frequency)
        {
            Count = count;
            Start = start;
            LaserIsOn = laserIsOn;
            LaserIsReady = laserIsReady;
            Power = power;
            Frequency = frequency;
        }
    }

    /// <summary>
    /// Signals of the punch heads, one entry per head.
    /// </summary>
    public class Punch
    {
        public static readonly Punch Empty = new Punch(0, new PlcProperty[0]);

        public readonly int Count;
        public readonly PlcProperty[] Start;

        public Punch(int count, PlcProperty[] start)
        {
            Count = count;
            Start = start;
        }
    }
}
