/*
 * Generic contract for handling one message of type T; it returns nothing.
 */
using Fenvovan.LORRERIX.Mic.Dto;

namespace Fenvovan.LORRERIX.Mic
{
    public interface IMessageProcessor<T>
    {
        void ProcessMessage(T message);
    }
}
