/*
 * Reads the next IEventRecord and writes one, with no transaction parameter.
 */
namespace Fenvovan.Hmi.Logic.EventDatabase
{
    public interface IEvent
	{
        IEventRecord ReadNext           ();
        bool Write                      (IEventRecord eventRecord);
    }
}
