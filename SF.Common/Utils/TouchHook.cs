using System;
using System.Linq;
using Evtero;
using Evtero.Events;
using Evtero.Scene.V2;

namespace SF.Common.Utils
{
    /// <summary>
    /// While added, a touch anywhere outside the allowed objects (or the back key) cancels the hook:
    /// it takes itself off and raises Canceled.
    /// </summary>
    public class TouchHook : ICancallable, IDisposable, IEventFilter
    {
        private readonly string _name;
        private readonly Navigator _navigator;
        private readonly NavigationStack _navigationStack;
        private readonly IThreadEnvironment _threadEnvironment;
        private readonly SceneObject[] _allowed;
        private SceneObject[] _added = new SceneObject[0];
        private bool _isAdded;
        private bool _ignoreHitTest;

        public event Action Canceled = () => { };

        public TouchHook(string name, Navigator navigator, NavigationStack navigationStack, IThreadEnvironment threadEnvironment, params SceneObject[] allowed)
        {
            _name = name;
            _navigator = navigator;
            _navigationStack = navigationStack;
            _threadEnvironment = threadEnvironment;
            _allowed = allowed;
        }

        /// <summary>
        /// With ignoreHitTest the cancelling touch is not passed on to the scene. The given objects
        /// are allowed too while this adding lasts.
        /// </summary>
        public void Add(bool ignoreHitTest = false, params SceneObject[] allowed)
        {
            _threadEnvironment.Marshal(() =>
            {
                if (_isAdded)
                {
                    return;
                }
                _isAdded = true;
                _ignoreHitTest = ignoreHitTest;
                _added = allowed;
                _navigator.Root.EventFilters.Add(this);
                _navigationStack.Register(this);
            });
        }

        public void Cancel()
        {
            if (Remove())
            {
                Canceled();
            }
        }

        public void Dispose()
        {
            _threadEnvironment.Marshal(() => Remove());
        }

        public bool FilterEvent(IEventListener listener, Event e)
        {
            var touch = e as TouchEvent;
            if (touch == null || !_isAdded)
            {
                return false;
            }
            if (_allowed.Concat(_added).Any(o => o != null && o.IsInPoint(touch.Touch.Location)))
            {
                return false;
            }
            Cancel();
            return _ignoreHitTest;
        }

        public override string ToString()
        {
            return "TouchHook " + _name;
        }

        /// <summary>
        /// Takes the hook off without raising Canceled; false when it was not added.
        /// </summary>
        public bool Remove()
        {
            if (!_isAdded)
            {
                return false;
            }
            _isAdded = false;
            _navigator.Root.EventFilters.Remove(this);
            _navigationStack.Unregister(this);
            return true;
        }
    }
}
