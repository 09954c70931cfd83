/*
 * Lists machine states; members have no explicit values, so ERROR is 0 and reordering them changes
 * every number.
 */
namespace Fenvovan.LORRERIX.Mic.Dto
{
    public enum MachineStatus
    {
        ERROR,
        IDLE,
        POSITIONING,
        PREHEATING,
        DRILLING,
        TAPPING,
        MILLING,
        CUTTING,
        MARKING,
        PIERCING,
        WORKING
    }
}
