/*
 * Event sources that remember past raises so a late subscriber can catch up. The plain version
 * keeps only a count of raises, the generic one keeps every raised value. Subscribe ignores
 * history, while SubscribeWithReplay adds the handler and then calls it once per remembered raise.
 * Clear forgets history without touching subscribers, and Dispose removes subscribers without
 * touching history.
 */
using System;
using System.Threading;
using Core.Utils;

namespace Core.Events
{
    public class HistoricalEventSource : IEventSource
    {
        private int _previousCallsCount;

        public void Raise()
        {
            // Counted atomically and before handlers run, so concurrent raises are not lost from
            // the count.
            Interlocked.Increment(ref _previousCallsCount);
            var handler = dlg;
            if (handler != null)
            {
                handler.Invoke();
            }
        }

        private event Action dlg;

        public void Subscribe(Action action)
        {
            dlg += action;
        }

        public void SubscribeWithReplay(Action action)
        {
            dlg += action;
            // The count is read once: after three raises the new handler is called three times,
            // then receives later raises live.
            int replayCount = _previousCallsCount;
            for (int i = 0; i < replayCount; i++)
            {
                action();
            }
        }

        public void Unsubscribe(Action action)
        {
            dlg -= action;
        }

        public void Clear()
        {
            _previousCallsCount = 0;
        }

        public void Dispose()
        {
            dlg = null;
        }
    }

    public class HistoricalEventSource<T> : IEventSource<T>
    {
        private readonly ConcurrentLinkedList<T> _replayData = new ConcurrentLinkedList<T>();

        public void Raise(T value)
        {
            // Every value is kept until Clear, so the list grows with each raise.
            _replayData.Add(value);
            var handler = dlg;
            if (handler != null)
            {
                handler.Invoke(value);
            }
        }

        private event Action<T> dlg;

        public void Subscribe(Action<T> action)
        {
            dlg += action;
        }

        public void SubscribeWithReplay(Action<T> action)
        {
            dlg += action;
            // Values are replayed to this handler only, in the order the list enumerates them.
            foreach (var data in _replayData)
            {
                action(data);
            }
        }

        public void Unsubscribe(Action<T> action)
        {
            dlg -= action;
        }

        public void Clear()
        {
            _replayData.Clear();
        }

        public void Dispose()
        {
            dlg = null;
        }
    }
}
