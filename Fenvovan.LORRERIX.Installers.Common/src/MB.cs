namespace Fenvovan.LORRERIX.Installers.Common
{
    /// <summary>
    /// Message box flags.
    /// </summary>
    public static class MB
    {
        public const int MB_OK = 0;
    }
}
