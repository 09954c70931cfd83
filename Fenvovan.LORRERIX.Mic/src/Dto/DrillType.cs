/*
 * Drill types with explicit numbers from 0 to 16, with no gaps; the numbers matter more than the
 * names here.
 */
namespace Fenvovan.LORRERIX.Mic.Dto
{
    /// <summary>
    /// Raw ints are matched against these members, so renumbering a member changes which stored
    /// values match it.
    /// </summary>
    public enum DrillType
    {
        NoDrillType=0,
        PneumaticDrill = 1,
        DeSouterAFDE710_950_A1_T2 = 2,
        HypneumatDQ46EHB = 3,
        SuhnerBex15 = 4,
        HypneumatDQ36EHB = 5,
        PElectricDrill = 6,
        SuhnerServoChanger = 7,
        SuhnerServoSimple = 8,
        SomexServoChanger = 9,
        SomexServoSimple = 10,
        SomexChangerRev2 = 11,
        WMT_CAT50_24Changer = 12,
        SomexChangerRev3 = 13,
        SomexServoMovingChanger = 14,
        GenericServoDrill = 15,
        SuhnerEconoMaster = 16,
        
    }
}
