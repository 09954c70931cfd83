/*
 * Queues a string payload under a routing key, returning nothing to the caller.
 */
namespace Fenvovan.LORRERIX.Mic
{
    public interface IMicMessageClient
    {
        void EnqueueMessage(string data, string routingKey);
    }
}
