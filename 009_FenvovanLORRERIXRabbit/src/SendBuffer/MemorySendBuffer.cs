/*
 * Holds messages in a queue guarded by one lock, so producers calling Add and the sender calling
 * Peek and Remove never interleave. When the buffer is full, new messages push out the oldest.
 */
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Rabbit.SendBuffer
{
    /// <summary>
    /// Keeps at most capacity messages in memory; when it is full the oldest message is dropped for
    /// the new one. A capacity of 0 keeps nothing.
    /// </summary>
    public class MemorySendBuffer : ISendBuffer
    {
        public readonly int Capacity;
        private readonly Queue<BufferedMessage> _queue = new Queue<BufferedMessage>();

        public MemorySendBuffer(int capacity)
        {
            Capacity = capacity;
        }

        public long Count
        {
            get { lock (_queue) { return _queue.Count; } }
        }

        public void Add(BufferedMessage message)
        {
            lock (_queue)
            {
                if (Capacity <= 0)
                {
                    return;
                }
                // With Capacity 3 and three messages queued, the oldest is dropped before the new
                // one is enqueued, so Count stays at 3.
                while (_queue.Count >= Capacity)
                {
                    _queue.Dequeue();
                }
                _queue.Enqueue(message);
            }
        }

        public BufferedMessage Peek()
        {
            lock (_queue)
            {
                return _queue.Count > 0 ? _queue.Peek() : null;
            }
        }

        public void Remove(BufferedMessage message)
        {
            lock (_queue)
            {
                // The head is compared by reference, so if a full buffer already dropped the
                // peeked message, Remove leaves the new head alone.
                if (_queue.Count > 0 && ReferenceEquals(_queue.Peek(), message))
                {
                    _queue.Dequeue();
                }
            }
        }

        public void Clear()
        {
            lock (_queue)
            {
                _queue.Clear();
            }
        }
    }
}
