/*
 * Immutable value snapshots of a machine's state and of single plasma, oxy, laser and punch units,
 * each filled once through its constructor and unchangeable afterwards. Every unit struct carries
 * an Index beside its flags and readings. MachineStatus and LaserStatus define their own equality,
 * so two snapshots can be compared by value, while the other structs keep ValueType's
 * field-by-field Equals.
 */
using System;
using TwinCAT.Ads;
namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public struct MachineStatus
    {
        public readonly MachineStatusEnum MachineStatusEnum;
        public readonly bool Manual;
        public readonly short Technology;
        /// <summary>
        /// manual and technology default to false and 0, so a status built from the enum alone
        /// matches one built with those values explicitly.
        /// </summary>
        public MachineStatus(MachineStatusEnum machineStatusEnum, bool manual = false, short technology = 0)
        {
            this.MachineStatusEnum = machineStatusEnum;
            Manual = manual;
            Technology = technology;
        }
        public static bool operator ==(MachineStatus x,
        MachineStatus y)
        {
            // All three fields must match; the same enum with Manual true versus Manual false
            // compares unequal.
            return x.MachineStatusEnum == y.MachineStatusEnum && x.Manual == y.Manual && x.Technology == y.Technology;
        }
        public static bool operator !=(MachineStatus x, MachineStatus y)
        {
            return !(x == y);
        }
        public override bool Equals(object obj)
        {
            // A null or non-MachineStatus argument returns false; otherwise the result comes from
            // ==, so Equals and the operator agree.
            return obj is MachineStatus && this == (MachineStatus)obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public struct PlasmaStatus
    {
        public readonly int Index;
        public readonly short AnalogCurrent;
        public readonly bool Start;
        public readonly bool MainRelay;
        public PlasmaStatus(int index, short analogCurrent, bool start, bool mainRelay)
        {
            Index = index;
            AnalogCurrent = analogCurrent;
            Start = start;
            MainRelay = mainRelay;
        }
    }
    public struct OxyStatus
    {
        public readonly int Index;
        public readonly bool Start;
        public readonly bool FlameOn;
        public OxyStatus(int index, bool start, bool flameOn)
        {
            Index = index;
            Start = start;
            FlameOn = flameOn;
        }
    }
    public struct LaserStatus
    {
        public readonly int Index;
        public readonly bool Start;
        public readonly bool LaserIsOn;
        public readonly bool LaserIsReady;
        public readonly double Power;
        public readonly double Frequency;
        /// <summary>
        /// Parameter order differs from field order: power comes second and frequency last, so
        /// positional calls must follow this list.
        /// </summary>
        public LaserStatus(int index, double power, bool start, bool laserIsOn, bool laserIsReady, double frequency)
        {
            Index = index;
            Start = start;
            LaserIsOn = laserIsOn;
            LaserIsReady = laserIsReady;
            Power = power;
            Frequency = frequency;
        }

        public override int GetHashCode()
        {
            // XORs Index with the three flag hashes; Power and Frequency are left out, in line
            // with Equals.
            return Index ^ Start.GetHashCode() ^ LaserIsOn.GetHashCode() ^ LaserIsReady.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            if (obj is LaserStatus)
            {
                var other = (LaserStatus)obj;
                // Only Index and the three flags are compared, so two readings differing only in
                // Power or Frequency count as equal.
                return other.Index == this.Index && other.Start == this.Start && other.LaserIsOn == this.LaserIsOn 
                    && other.LaserIsReady == this.LaserIsReady;
            }
            return false;
        }
    }
    public struct PunchStatus
    {
        public readonly int Index;
        public readonly bool Start;
        public PunchStatus(int index, bool start)
        {
            Index = index;
            Start = start;
        }
    }
}
