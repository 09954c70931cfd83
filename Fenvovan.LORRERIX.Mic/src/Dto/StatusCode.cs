namespace Fenvovan.LORRERIX.Mic.Dto
{
    /// <summary>
    /// Controller error classes (Error.Class); an error of class Error or higher puts the machine in
    /// the error state.
    /// </summary>
    public static class StatusCode
    {
        public const int Error = 4;
    }
}
