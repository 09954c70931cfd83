/*
 * Message lifecycle states with implicit values: START is 0, ACTIVE is 1 and END is 2.
 */
namespace Fenvovan.LORRERIX.Mic.Dto
{
    public enum MessageState
    {
        START,
        ACTIVE,
        END
    }
}
