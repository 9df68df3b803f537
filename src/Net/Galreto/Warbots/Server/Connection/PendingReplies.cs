using System;
using System.Collections.Generic;

namespace Net.Galreto.Warbots.Server.Connection
{
    /// <summary>
    /// Callbacks of requests waiting for their reply, oldest first per request kind: the server
    /// answers each request once and in order. Clear drops the callbacks but keeps the places, so
    /// replies to earlier requests still pair with their own request.
    /// </summary>
    public class PendingReplies
    {
        public class Entry
        {
            public Delegate Done;
            public Delegate Error;
        }

        private readonly Dictionary<string, Queue<Entry>> _queues = new Dictionary<string, Queue<Entry>>();

        public void Push(string kind, Delegate done, Delegate error = null)
        {
            Queue<Entry> queue;
            if (!_queues.TryGetValue(kind, out queue))
            {
                _queues[kind] = queue = new Queue<Entry>();
            }
            queue.Enqueue(new Entry { Done = done, Error = error });
        }

        /// <summary>
        /// The oldest entry of this kind, or an empty one when no request is waiting.
        /// </summary>
        public Entry Pop(string kind)
        {
            Queue<Entry> queue;
            if (_queues.TryGetValue(kind, out queue) && queue.Count > 0)
            {
                return queue.Dequeue();
            }
            return new Entry();
        }

        public void Clear()
        {
            foreach (Queue<Entry> queue in _queues.Values)
            {
                foreach (Entry entry in queue)
                {
                    entry.Done = null;
                    entry.Error = null;
                }
            }
        }
    }
}
