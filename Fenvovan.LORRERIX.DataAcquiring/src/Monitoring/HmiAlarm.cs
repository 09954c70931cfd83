/*
 * A latching alarm that reports raised once Set has been called and is always fatal; nothing in
 * this class clears it.
 */
namespace Fenvovan.LORRERIX.DataAcquiring.Monitoring
{
    public class HmiAlarm : IRemoteAlarm
    {
        public bool Setted { get; private set; }
        public bool IsFatal => true;

        public bool IsAlarm()
        {
            return Setted;
        }

        public void Set()
        {
            Setted = true;
        }
    }
}
