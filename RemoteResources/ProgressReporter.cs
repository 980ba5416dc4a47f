using System;
using System.Collections.Generic;

namespace RemoteResources
{
    /// <summary>
    /// The names after the first five are further names of those states.
    /// </summary>
    public enum ProgressState
    {
        None,
        Added,
        Enqueued,
        Progressing,
        Downloaded,
        Idle = None,
        TotalAbsence = None,
        ReadyToLoad = None,
        Installing = Enqueued,
        InProgress = Progressing,
        ImminentAuthorization = Progressing,
        ReadyToWork = Downloaded,
    }

    public class Progress<TBundleId>
    {
        public ProgressState ProgressState { get; internal set; }

        /// <summary>
        /// Fraction from 0 to 1.
        /// </summary>
        public float Value { get; internal set; }
    }

    /// <summary>
    /// Download state and progress of every bundle a manager knows. Events are raised on the
    /// download thread.
    /// </summary>
    public class ProgressReporter<TBundleId>
    {
        private readonly Dictionary<TBundleId, Progress<TBundleId>> _states = new Dictionary<TBundleId, Progress<TBundleId>>();

        public event Action<TBundleId, float> ProgressChanged = delegate { };

        public event Action<TBundleId[], ProgressState> ProgressStateChanged = delegate { };

        /// <summary>
        /// A copy; an unknown id gives state None and value 0.
        /// </summary>
        public Progress<TBundleId> GetState(TBundleId id)
        {
            lock (_states)
            {
                Progress<TBundleId> state;
                if (_states.TryGetValue(id, out state))
                {
                    return new Progress<TBundleId> { ProgressState = state.ProgressState, Value = state.Value };
                }
            }
            return new Progress<TBundleId>();
        }

        internal void Report(TBundleId id, float value)
        {
            lock (_states)
            {
                GetOrAdd(id).Value = value;
            }
            ProgressChanged(id, value);
        }

        internal void SetState(ProgressState state, params TBundleId[] ids)
        {
            if (ids.Length == 0)
            {
                return;
            }

            lock (_states)
            {
                foreach (var id in ids)
                {
                    GetOrAdd(id).ProgressState = state;
                }
            }
            ProgressStateChanged(ids, state);
        }

        private Progress<TBundleId> GetOrAdd(TBundleId id)
        {
            Progress<TBundleId> state;
            if (!_states.TryGetValue(id, out state))
            {
                state = new Progress<TBundleId>();
                _states.Add(id, state);
            }
            return state;
        }
    }
}
