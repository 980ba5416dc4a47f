/*
 * Base type for game components. It holds a bit set of active, visible, initialized, disposed and
 * batch-interrupt states, and raises change events only when Active, Visible or DrawOrder really
 * change. Id, Visible, DrawOrder, Active and Hidden are exposed through a shared property map.
 * Initialize calls OnInitialize once, until Deinitialize calls OnDeinitialize. Dispose
 * deinitializes, lets Dispose(bool) hand the component to Game.DisposeCollector, and then marks it
 * disposed. Access checks ask the owning Game whether the component is in it and whether the
 * caller passes Game.CheckAccess.
 */
using Evtero.Audio;
using Evtero.Dev;
using Evtero.Graphics;
using System;
using System.Diagnostics;

using IMediaObject = System.IDisposable;

namespace Evtero.Components
{
    public class GameComponent : IReflectComponent, IMediaObject
    {
        [FlagsAttribute]
        public enum GameComponentState
        {
            Active = 1 << 0,
            Visible = 1 << 1,
            Initialized = 1 << 2,
            Disposed = 1 << 3,
            InterruptBatch = 1 << 4
        }

        /// <summary>
        /// The map is built once per type. Subclasses return their own map from GetPropertyMap and
        /// can pass it through RegisterProperties to reuse these entries.
        /// </summary>
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
        public static readonly MethodMap MethodMap = RegisterMethods(new MethodMap());
        private int _drawOrder;
        private GameComponentState _states;

        public readonly Game Game;
        public string Id;

        public virtual PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        public virtual MethodMap GetMethodMap()
        {
            return MethodMap;
        }

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            // The final value in each call agrees with a new component's state: Visible and Active
            // true, Hidden false, DrawOrder 0. Setters go through the properties so change events
            // fire, but the DrawOrder getter reads the field directly.
            map.Register<GameComponent, string>(
                "Id",
                (o, v) => o.Id = v,
                o => o.Id,
                null);

            map.Register<GameComponent, bool>(
                "Visible",
                (o, v) => o.Visible = v,
                o => o.Visible,
                true);

            map.Register<GameComponent, int>(
                "DrawOrder",
                (o, v) => o.DrawOrder = v,
                o => o._drawOrder,
                0);

            map.Register<GameComponent, bool>("Active",
                                              (o, v) => o.Active = v,
                                              o => o.Active,
                                              true);

            map.Register<GameComponent, bool>("Hidden",
                                              (o, v) => o.Hidden = v,
                                              o => o.Hidden,
                                              false);

            return map;
        }

        protected static MethodMap RegisterMethods(MethodMap map)
        {
            return map;
        }

        public GameComponent(Game game)
        {
            Game = game;
            // A new component starts visible and active but not initialized, so Hidden reads
            // false.
            _states = GameComponentState.Visible | GameComponentState.Active;
        }

        public void Dispose()
        {
            // A second Dispose only logs and returns, so OnDeinitialize and Dispose(bool) run at
            // most once.
            if (IsDisposed)
            {
                Log.WriteLine("Double dispose");
                return;
            }

            GC.SuppressFinalize(this);
            // Deinitialize runs before Dispose(true), which hands this component to the dispose
            // collector, and the Disposed flag is set only after both.
            Deinitialize();
            Dispose(true);
            _states |= GameComponentState.Disposed;
        }

        public bool IsDisposed
        {
            get { return (_states & GameComponentState.Disposed) != 0; }
        }

        /// <summary>
        /// Calls to this method are dropped unless DEBUG is defined; it throws once the component
        /// is disposed.
        /// </summary>
        [Conditional("DEBUG")]
        public void ConditionalDebugVerifyIsDisposed()
        {
            if (IsDisposed)
                throw new InvalidOperationException("Use of Disposed object");
        }

        public IGraphicsDevice GraphicsDevice
        {
            get { return Game.GraphicsDevice; }
        }

        public IAudioDevice AudioDevice
        {
            get { return Game.AudioDevice; }
        }

        public RenderSupport RenderSupport
        {
            get { return Game.RenderSupport; }
        }

        public AudioSupport AudioSupport
        {
            get { return Game.AudioSupport; }
        }

        public bool IsInitialized
        {
            get { return (_states & GameComponentState.Initialized) != 0; }
        }

        public void Initialize()
        {
            if (!IsInitialized)
            {
                // The flag is set before OnInitialize, so a nested Initialize call from inside it
                // does nothing. Deinitialize clears the flag only after OnDeinitialize.
                _states |= GameComponentState.Initialized;
                OnInitialize();
            }
        }

        public void Deinitialize()
        {
            if (IsInitialized)
            {
                OnDeinitialize();
                _states &= ~GameComponentState.Initialized;
            }
        }

        public void ReInitialize()
        {
            Deinitialize();
            Initialize();
        }

        public bool InGame()
        {
            return Game.HasComponent(this);
        }

        public void VerifyInGame()
        {
            // Throws when the component is already in the Game.
            if (InGame())
                throw new InvalidOperationException(
                    "Operation cannot be complete when component in Game");
        }

        [Conditional("DEBUG")]
        public void ConditionalDebugVerifyInGame()
        {
            VerifyInGame();
        }

        public bool CheckAccess()
        {
            // A component outside the Game passes on any thread; once it is in the Game, the
            // result is Game.CheckAccess.
            var s = Game.CheckAccess();

            if (!Game.HasComponent(this))
                return true;

            return s;
        }

        public void VerifyAccess()
        {
            if (!CheckAccess())
            {
                throw new InvalidOperationException(
                    "access from non game thread to component which already in Game");
            }
        }

        [Conditional("DEBUG")]
        public void ConditionalDebugVerifyAccess()
        {
            VerifyAccess();
        }

        public void VerifyInitialize()
        {
            if (!IsInitialized)
                throw new InvalidOperationException("Component not initialized");
        }

        [Conditional("DEBUG")]
        public void ConditionalDebugVerifyInitialize()
        {
            VerifyInitialize();
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnDeinitialize()
        {
        }

        /// <summary>
        /// Registers obj with the Game's dispose collector under this component and returns what
        /// the collector returns. Dispose(true) later calls DisposeAndRemove for this component.
        /// </summary>
        public T AddOwnerhip<T>(T obj) where T : IMediaObject
        {
            return Game.DisposeCollector.Add(this, obj);
        }

        public T RemoveOwnership<T>(T obj) where T : IMediaObject
        {
            return Game.DisposeCollector.Remove(this, obj);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                Game.DisposeCollector.DisposeAndRemove(this);
        }

        // Visible and Active both
        public virtual bool Hidden
        {
            // Hidden reads true only when both flags are clear; if just one is clear it reads
            // false. Setting Hidden to false turns both flags on.
            get { return !Visible && !Active; }
            set
            {
                Visible = !value;
                Active = !value;
            }
        }

        public event Action<GameComponent> ActiveChanged;

        public virtual void Update(GameTime time)
        {
        }

        public bool Active
        {
            get { return (_states & GameComponentState.Active) != 0; }
            set
            {
                // The new state is built in a copy so ActiveChanged fires only when the flag
                // actually flips; setting the current value raises nothing.
                var s = _states;
                if (value) s |= GameComponentState.Active;
                else s &= ~GameComponentState.Active;

                if (_states != s)
                {
                    _states = s;
                    OnActiveChanged();
                }
            }
        }

        protected virtual void OnActiveChanged()
        {
            if (ActiveChanged != null)
                ActiveChanged(this);
        }

        public event Action<GameComponent> DrawOrderChanged;
        public event Action<GameComponent> VisibleChanged;

        public virtual void Draw(GameTime time, RenderSupport renderSupport)
        {
        }

        public bool Visible
        {
            get { return (_states & GameComponentState.Visible) != 0; }
            set
            {
                var s = _states;
                if (value) s |= GameComponentState.Visible;
                else s &= ~GameComponentState.Visible;

                if (_states != s)
                {
                    _states = s;

                    if (VisibleChanged != null)
                        VisibleChanged(this);
                }
            }
        }

        public int DrawOrder
        {
            get { return _drawOrder; }
            set
            {
                // Equal values are ignored, so DrawOrderChanged fires only on a real change.
                if (_drawOrder != value)
                {
                    _drawOrder = value;
                    if (DrawOrderChanged != null)
                        DrawOrderChanged(this);
                }
            }
        }

        public bool IsInterruptBatch
        {
            get { return (_states & GameComponentState.InterruptBatch) != 0; }
        }

        /// <summary>
        /// Calls are kept only when PROFILE is defined. It records the device's draw-call count
        /// before a subclass draws.
        /// </summary>
        [Conditional("PROFILE")]
        protected void BeginBatchMeasurement(ref int drawCalls)
        {
            drawCalls = GraphicsDevice.FrameStatistic.DrawCallsCount;
        }

        [Conditional("PROFILE")]
        protected void EndBatchMeasurement(ref int drawCalls)
        {
            // If drawing added any draw call, the batch-interrupt flag is set, otherwise it is
            // cleared. For example, a start count of 12 and an end count of 13 sets
            // IsInterruptBatch.
            if (GraphicsDevice.FrameStatistic.DrawCallsCount > drawCalls)
                _states |= GameComponentState.InterruptBatch;
            else _states &= ~GameComponentState.InterruptBatch;
        }
    }
}
