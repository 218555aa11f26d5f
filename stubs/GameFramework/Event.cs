// Stand-in for the game framework's event args base and event component (written from their callers in src/).
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;

namespace GameFramework.Event
{
    public abstract class GameEventArgs : BaseEventArgs, IReference
    {
        public abstract int Id { get; }

        public abstract void Clear();
    }
}

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Handlers by event id. Fire queues; Update dispatches what was queued before it ran, then
    /// releases each args to the reference pool. A throwing handler is logged and the rest still run.
    /// </summary>
    public sealed class EventComponent : GameFrameworkComponent
    {
        private readonly Dictionary<int, List<EventHandler<GameEventArgs>>> mHandlers = new Dictionary<int, List<EventHandler<GameEventArgs>>>();
        private readonly Queue<KeyValuePair<object, GameEventArgs>> mEvents = new Queue<KeyValuePair<object, GameEventArgs>>();

        public bool Check(int id, EventHandler<GameEventArgs> handler)
        {
            List<EventHandler<GameEventArgs>> handlers;
            return handler != null && mHandlers.TryGetValue(id, out handlers) && handlers.Contains(handler);
        }

        public void Subscribe(int id, EventHandler<GameEventArgs> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }

            List<EventHandler<GameEventArgs>> handlers;
            if (!mHandlers.TryGetValue(id, out handlers))
            {
                handlers = new List<EventHandler<GameEventArgs>>();
                mHandlers.Add(id, handlers);
            }

            // A handler that is already subscribed only logs a warning and is skipped in this
            // stub, unlike the framework's event component, whose event pool throws on a duplicate
            // handler.
            if (handlers.Contains(handler))
            {
                Log.Warning("Event '{0}' handler is already subscribed.", id);
                return;
            }

            handlers.Add(handler);
        }

        public void Unsubscribe(int id, EventHandler<GameEventArgs> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }

            List<EventHandler<GameEventArgs>> handlers;
            // An id or handler that was never subscribed is ignored here without a word, unlike
            // the framework, which throws when asked to remove a handler it does not hold.
            if (mHandlers.TryGetValue(id, out handlers))
            {
                handlers.Remove(handler);
            }
        }

        public void Fire(object sender, GameEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            lock (mEvents)
            {
                mEvents.Enqueue(new KeyValuePair<object, GameEventArgs>(sender, e));
            }
        }

        public void FireNow(object sender, GameEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            Dispatch(sender, e);
        }

        private void Update()
        {
            int count;
            lock (mEvents)
            {
                count = mEvents.Count;
            }

            while (count-- > 0)
            {
                KeyValuePair<object, GameEventArgs> item;
                lock (mEvents)
                {
                    item = mEvents.Dequeue();
                }

                Dispatch(item.Key, item.Value);
            }
        }

        private void Dispatch(object sender, GameEventArgs e)
        {
            List<EventHandler<GameEventArgs>> handlers;
            if (mHandlers.TryGetValue(e.Id, out handlers))
            {
                foreach (EventHandler<GameEventArgs> handler in handlers.ToArray())
                {
                    try
                    {
                        handler(sender, e);
                    }
                    catch (Exception exception)
                    {
                        Log.Error("Event '{0}' handler failed: {1}", e.Id, exception);
                    }
                }
            }

            ReferencePool.Release(e);
        }
    }
}
