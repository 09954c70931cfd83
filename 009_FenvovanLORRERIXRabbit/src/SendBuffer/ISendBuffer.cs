namespace Fenvovan.LORRERIX.Rabbit.SendBuffer
{
    /// <summary>
    /// One message waiting to be published, with the routing key it goes out under.
    /// </summary>
    public class BufferedMessage
    {
        public string RoutingKey { get; }
        public string Message { get; }

        public BufferedMessage(string routingKey, string message)
        {
            RoutingKey = routingKey;
            Message = message;
        }
    }

    /// <summary>
    /// Messages waiting for the broker, oldest first. A message leaves the buffer only when Remove
    /// is called for it after it was sent.
    /// </summary>
    public interface ISendBuffer
    {
        long Count { get; }

        void Add(BufferedMessage message);

        /// <summary>
        /// The oldest message, or null when the buffer is empty.
        /// </summary>
        BufferedMessage Peek();

        /// <summary>
        /// Removes the message if it is still the oldest; a Clear in between leaves newer ones alone.
        /// </summary>
        void Remove(BufferedMessage message);

        void Clear();
    }
}
