namespace Fenvovan.LORRERIX.WelraTo.Events
{
    /// <summary>
    /// Interface of class responsible for producing
    /// </summary>
    public interface IProducer
    {
        /// <summary>
        /// Prepares the producer before ExecuteStep is called in its loop.
        /// </summary>
        void Init();
        /// <summary>
        /// One step in producer job
        /// </summary>
        /// <returns>true when more is waiting, false if no files found</returns>
        bool ExecuteStep();
    }
}
