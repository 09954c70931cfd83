namespace Fenvovan.LORRERIX.WelraTo
{
    /// <summary>
    /// Provides methods to control service
    /// </summary>
    public interface IServiceControl
    {
        /// <summary>
        /// Performes service restart sequence.
        /// </summary>
        void Restart();
    }
}
