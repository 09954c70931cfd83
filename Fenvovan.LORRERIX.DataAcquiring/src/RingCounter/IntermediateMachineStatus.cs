/*
 * Immutable snapshot of an error flag, operating mode, process status and cycle-start flag, set
 * only through the constructor; a default instance has every field at its zero value.
 */
namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public struct IntermediateMachineStatus
    {
        public readonly bool IsError;
        public readonly OpMode Mode;
        public readonly ProcessStatus Status;
        public readonly bool CycleStart;

        public IntermediateMachineStatus(bool isError, OpMode mode, ProcessStatus status, bool cycleStart)
        {
            IsError = isError;
            Mode = mode;
            Status = status;
            CycleStart = cycleStart;
        }
    }
}
