/*
 * Checks whether a set of raw drill type numbers includes at least one member of a fixed group of
 * DrillType values.
 */
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Mic.Dto
{
    public static class DrillTypeUsedInUs
    {
        /// <summary>
        /// Returns true on the first value found in the nine listed cases and false otherwise; for
        /// example [0, 4, 6] skips 0 and 4, then returns true at 6 (PElectricDrill), while [4, 8]
        /// or an empty sequence returns false.
        /// </summary>
        public static bool IsUsedInUs(IEnumerable<int> drillTypes)
        {
            // A null sequence throws here, and numbers outside the enum, such as 99, simply fall
            // through.
            foreach (var type in drillTypes)
            {
                // There is no default branch, so values that do not match continue the loop
                // instead of ending it.
                switch (type)
                {
                    case (int)DrillType.PneumaticDrill:
                    case (int)DrillType.DeSouterAFDE710_950_A1_T2:
                    case (int)DrillType.HypneumatDQ46EHB:
                    case (int)DrillType.HypneumatDQ36EHB:
                    case (int)DrillType.PElectricDrill:
                    case (int)DrillType.SuhnerServoChanger:
                    case (int)DrillType.SomexChangerRev2:
                    case (int)DrillType.WMT_CAT50_24Changer:
                    case (int)DrillType.SuhnerEconoMaster:
                        return true;
                }


            }
            return false;
        }
    }
}
