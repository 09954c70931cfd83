namespace Fenvovan.LORRERIX.DataAcquiring.Counters.CustomImplementation
{
    /// <summary>
    /// A process (PLC process code) with one of its mode numbers; equal when both parts are, so it
    /// serves as a dictionary key.
    /// </summary>
    public class ProcessWithModeNumber
    {
        public readonly short Process;
        public readonly short ModeNumber;

        public ProcessWithModeNumber(short process, short modeNumber)
        {
            Process = process;
            ModeNumber = modeNumber;
        }

        public override bool Equals(object obj)
        {
            var other = obj as ProcessWithModeNumber;
            return other != null && other.GetType() == GetType() && other.Process == Process && other.ModeNumber == ModeNumber;
        }

        public override int GetHashCode()
        {
            return Process * 397 ^ ModeNumber;
        }

        public override string ToString()
        {
            return Process + ", " + ModeNumber;
        }
    }

    /// <summary>
    /// A process mode on one torch.
    /// </summary>
    public class ProcessWithModeNumberAndTorch : ProcessWithModeNumber
    {
        public readonly short Torch;

        public ProcessWithModeNumberAndTorch(short process, short modeNumber, short torch) : base(process, modeNumber)
        {
            Torch = torch;
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj) && ((ProcessWithModeNumberAndTorch)obj).Torch == Torch;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() * 397 ^ Torch;
        }
    }
}
