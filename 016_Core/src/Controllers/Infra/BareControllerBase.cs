/*
 * Base of a controller tree with a lifecycle state machine, event routing and shared properties.
 * Initialize moves a controller from Created to Initialized, Start moves it through Starting to
 * Running, Stop moves it to Stopped (Start may run again after that), and Dispose ends in
 * Disposed; each step recurses into children added with AddController. Bubbling events climb
 * through Parent links until one controller handles them, while diving events go down depth-first.
 * Each controller lazily owns a PropertyHolder; setting a property dives a PropertyDispatchEvent
 * through the subtree, and its base handling links each child's holder to its parent's so lookups
 * fall back up the tree.
 */
using System;
using System.Collections.Generic;
using Core.Controllers.Infra.Events;
using XLog;

namespace Core.Controllers.Infra
{
    public abstract class BareControllerBase : IDisposable
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("ControllerBase");

        /// <summary>
        /// Children in insertion order; diving events visit them from last to first.
        /// </summary>
        private readonly List<BareControllerBase> _childControllers = new List<BareControllerBase>();
        private readonly Lazy<PropertyHolder> _propertyStorageLazy;
        private readonly string _controllerName;
        /// <summary>
        /// Created anew by each Start, so StopToken and IsControllerAlive need Start to have run at
        /// least once.
        /// </summary>
        private System.Threading.CancellationTokenSource _stopToken;
        /// <summary>
        /// Created in Initialize and cancelled at the beginning of disposal, before OnDispose.
        /// </summary>
        private System.Threading.CancellationTokenSource _disposeToken;

        public BareControllerBase Parent;

        #region Public properties
        public ControllerState State { get; private set; }
        #endregion

        protected BareControllerBase()
        {
            // The holder is created on first use of PropertyHolder, and its PropertySet is wired
            // so every property set is re-dispatched down this subtree.
            _propertyStorageLazy = new Lazy<PropertyHolder>(() =>
            {
                var result = new PropertyHolder();
                result.PropertySet += OnPropertySet;
                return result;
            });

            State = ControllerState.Created;
            _controllerName = GetType().Name;
        }

        protected PropertyHolder PropertyHolder => _propertyStorageLazy.Value;

        /// <summary>
        /// The child controllers, in the order they were added.
        /// </summary>
        protected IReadOnlyList<BareControllerBase> Childs => _childControllers;

        protected abstract void OnInitialize();
        protected abstract void OnStart();
        protected abstract void OnStop();
        protected abstract void OnDispose();

        protected virtual bool ShouldLogLifecycle => true;

        public System.Threading.CancellationToken StopToken => _stopToken.Token;
        protected bool IsControllerAlive => !StopToken.IsCancellationRequested;

        protected System.Threading.CancellationToken DisposeToken => _disposeToken.Token;

        public virtual bool HasFastInitialization => false;

        #region Public Methods
        public void Dispose()
        {
            // A running controller is stopped first so it reaches Stopped; Dispose leaves Created,
            // Starting and Disposed controllers unchanged.
            if (State == ControllerState.Running)
            {
                Stop();
            }

            if (State == ControllerState.Initialized || State == ControllerState.Stopped)
            {
                if (ShouldLogLifecycle)
                {
                    Log.Trace($@"Disposing '{_controllerName}'");
                }
                // Children are disposed before this controller's token is cancelled and OnDispose
                // runs; iterating a copy lets a child's disposal change the list without breaking
                // the loop.
                foreach (var child in _childControllers.ToArray())
                {
                    child.Dispose();
                }
                _disposeToken.Cancel();
                OnDispose();
                PropertyHolder.PropertySet -= OnPropertySet;
                State = ControllerState.Disposed;
            }
        }

        public void Initialize()
        {
            if (State != ControllerState.Created)
            {
                throw new InvalidOperationException("Initialized called from non-'Created' state");
            }
            _disposeToken = new System.Threading.CancellationTokenSource();
            if (ShouldLogLifecycle)
            {
                Log.Trace($@"Initializing '{_controllerName}'");
            }
            // OnInitialize runs before the child loop, so children added inside it are initialized
            // here too; children already past Created are skipped.
            OnInitialize();

            foreach (var child in _childControllers)
            {
                if (child.State == ControllerState.Created)
                {
                    child.Initialize();
                }
            }

            State = ControllerState.Initialized;
        }

        public void Start()
        {
            if (State == ControllerState.Created || State == ControllerState.Disposed)
            {
                throw new InvalidOperationException("Controller should be initialized before adding");
            }

            // Calls while Running or Starting do nothing, which also blocks re-entry from OnStart;
            // Initialized and Stopped controllers start.
            if (State != ControllerState.Running && State != ControllerState.Starting)
            {
                _stopToken = new System.Threading.CancellationTokenSource();
                if (ShouldLogLifecycle)
                {
                    Log.Info($@"Starting '{_controllerName}'");
                }
                State = ControllerState.Starting;
                OnStart();
                // The copy is taken after OnStart, so children added during OnStart are started
                // here; AddController does not start them because the state is still Starting.
                foreach (var child in _childControllers.ToArray())
                {
                    child.Start();
                }
                State = ControllerState.Running;
            }
        }

        public void Stop()
        {
            // Only Created throws and only Running stops; every other state returns with no
            // effect.
            switch (State)
            {
                case ControllerState.Created:
                    throw new InvalidOperationException("Controller can not be stopped from current state");
                case ControllerState.Running:
                    if (ShouldLogLifecycle)
                    {
                        Log.Info($@"Stopping '{_controllerName}'");
                    }
                    // The stop token is cancelled first, running children stop next, and OnStop
                    // runs last, so children finish before their parent.
                    _stopToken.Cancel();
                    foreach (var child in _childControllers.ToArray())
                    {
                        if (child.State == ControllerState.Running)
                        {
                            child.Stop();
                        }
                    }
                    OnStop();
                    State = ControllerState.Stopped;
                    break;
            }
        }

        public void AddController(BareControllerBase controller)
        {
            controller.Parent = this;
            _childControllers.Add(controller);
            // A child added after this holder exists receives a PropertyDispatchEvent with a null
            // key, so its holder links to this one at once.
            if (_propertyStorageLazy.IsValueCreated)
            {
                controller.DispatchDivingEvent(new PropertyDispatchEvent(null));
            }

            // Only a Running parent starts the new child, which must already be initialized
            // because Start throws from Created.
            if (State == ControllerState.Running)
            {
                controller.Start();
            }
        }

        public void RemoveController(BareControllerBase controller)
        {
            // Stop throws if the child is still Created, and in that case the child stays in the
            // list.
            controller.Stop();
            controller.Dispose();
            controller.Parent = null;
            _childControllers.Remove(controller);
        }

        public void DispatchBubblingEvent(IEvent e)
        {
            // The event reaches this controller first and moves to Parent only when HandleEvent
            // returns false.
            if (!HandleEvent(e))
            {
                BubbleEvent(e);
            }
            else
            {
                if (ShouldLogLifecycle)
                {
                    Log.Trace($@"Handled event '{e.GetType().Name}' by '{_controllerName}'");
                }
            }
        }

        public bool DispatchDivingEvent(IEvent e)
        {
            if (HandleEvent(e))
            {
                return true;
            }

            // Children are tried from last added to first, each handling the event before its own
            // children do; the first true ends the walk.
            for (int i = _childControllers.Count - 1; i >= 0; i--)
            {
                if (_childControllers[i].DispatchDivingEvent(e))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region PropertySet private
        private void OnPropertySet(PropertyDispatchEvent @event)
        {
            // Re-dispatches a property set on this holder through this controller and its subtree,
            // so every holder below is relinked.
            DispatchDivingEvent(@event);
        }
        #endregion

        #region Event handling
        protected virtual bool HandleEvent(IEvent e)
        {
            if (e is PropertyDispatchEvent)
            {
                // Reading Parent.PropertyHolder creates the parent's holder if it did not exist
                // yet, so this holder's lookups can fall back to it.
                if (Parent != null)
                {
                    PropertyHolder.ParentPropertyHolder = Parent.PropertyHolder;
                }
                else if (_propertyStorageLazy.IsValueCreated)
                {
                    //we need to remove ParentPropertyHolder only when we have been passing
                    //our properties to next controllers
                    PropertyHolder.ParentPropertyHolder = null;
                }
            }
            // The base never reports handling, so a property event reaches every controller in the
            // subtree unless an override returns true.
            return false;
        }

        protected void RemoveAndAdd(BareControllerBase oldController, BareControllerBase newController)
        {
            // Either argument may be null, so this also serves as a plain add or a plain remove.
            if (oldController != null)
            {
                RemoveController(oldController);
            }
            if (newController != null)
            {
                AddController(newController);
            }
        }

        private void BubbleEvent(IEvent e)
        {
            if (Parent != null)
            {
                if (ShouldLogLifecycle)
                {
                    Log.Trace($@"Passing event '{e.GetType().Name}' to parent");
                }
                Parent.DispatchBubblingEvent(e);
            }
            else
            {
                // At the root an unhandled event only produces a warning, and only when lifecycle
                // logging is on.
                if (ShouldLogLifecycle)
                {
                    Log.Warn($@"Event '{e.GetType().Name}' is unprocessed");
                }
            }
        }
        #endregion
    }
}
