using System;
using Rb = Fenvovan.LORRERIX.Rabbit;

namespace Fenvovan.LORRERIX.WelraTo.Events
{
    /// <summary>
    /// Interface for thread holdings IProducer interface
    /// </summary>
    public interface IProducerThread:IDisposable
    {
        /// <summary>
        /// Prodcuer object
        /// </summary>
        IProducer Producer { get; }  
      
    } 
}
