/*
 * Keeps the send queue on disk behind one lock on the queue of paths, which serializes the threads
 * that add and the sender thread. Add writes a file and enqueues its path. Peek reads the head
 * file back into a new message and remembers that object. Remove deletes the head file only when
 * handed that same object. The constructor scans the folder, so files already there are sent first
 * and numbering goes on after them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Fenvovan.LORRERIX.Rabbit.SendBuffer
{
    /// <summary>
    /// Keeps every message as one file in a folder (first line the routing key, the rest the
    /// message), so waiting messages outlive the process. Files are taken in the order of their
    /// numbered names.
    /// </summary>
    public class FileSendBuffer : ISendBuffer
    {
        public readonly string Folder;
        private readonly Queue<string> _files;
        private long _next;
        private BufferedMessage _peeked;

        public FileSendBuffer(string folder)
        {
            Folder = folder;
            Directory.CreateDirectory(folder);
            var names = Directory.GetFiles(folder, "*.msg").OrderBy(x => x).ToList();
            _files = new Queue<string>(names);
            // Names are zero-padded to 19 digits, so sorting by string matches numeric order; the
            // next number is one past the highest name found, e.g. a last file
            // 0000000000000000041.msg gives 42.
            _next = names.Count == 0 ? 0 : long.Parse(Path.GetFileNameWithoutExtension(names.Last())) + 1;
        }

        public long Count
        {
            get { lock (_files) { return _files.Count; } }
        }

        public void Add(BufferedMessage message)
        {
            lock (_files)
            {
                var fileName = Path.Combine(Folder, _next.ToString("D19") + ".msg");
                File.WriteAllText(fileName, message.RoutingKey + "\n" + message.Message);
                _next++;
                _files.Enqueue(fileName);
            }
        }

        public BufferedMessage Peek()
        {
            lock (_files)
            {
                if (_files.Count == 0)
                {
                    return null;
                }
                var text = File.ReadAllText(_files.Peek());
                var newLine = text.IndexOf('\n');
                // The text is split at its first newline, so newlines inside the message survive
                // the round trip.
                _peeked = new BufferedMessage(text.Substring(0, newLine), text.Substring(newLine + 1));
                return _peeked;
            }
        }

        public void Remove(BufferedMessage message)
        {
            lock (_files)
            {
                // Each Peek builds a new object, so a message from an earlier Peek, or one held
                // across a Clear, matches nothing and deletes no file.
                if (_files.Count > 0 && ReferenceEquals(_peeked, message))
                {
                    File.Delete(_files.Dequeue());
                    _peeked = null;
                }
            }
        }

        public void Clear()
        {
            lock (_files)
            {
                while (_files.Count > 0)
                {
                    File.Delete(_files.Dequeue());
                }
                _peeked = null;
            }
        }
    }
}
