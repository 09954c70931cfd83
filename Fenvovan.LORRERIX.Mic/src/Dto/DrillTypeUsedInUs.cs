using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Mic.Dto
{
    public static class DrillTypeUsedInUs
    {
        /// <summary>
        /// Returns true as soon as any listed type matches; an empty sequence returns false, and a
        /// null sequence throws on enumeration.
        /// </summary>
        public static bool IsUsedInUs(IEnumerable<int> drillTypes)
        {
            foreach (var type in drillTypes)
            {
                // Case labels are raw integers mirroring DrillType values, so a change to
                // DrillType numbering must be repeated here.
                switch (type)
                {
                    case 1://PneumaticDrill
                    case 2://DeSouterAFDE710_950_A1_T2
                    case 3://HypneumatDQ46EHB
                    case 5://HypneumatDQ36EHB
                    case 6://PElectricDrill
                    case 7://SuhnerServoChanger
                    case 11://SomexChangerRev2
                    case 12://WMT_CAT50_24Changer
                    case 16://SuhnerEconoMaster
                        return true;
                }


            }
            return false;
        }
    }
}
