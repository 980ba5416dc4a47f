/*
 * Keeps a stack of render-state sets and sends drawing to one of several render buffers,
 * restarting the active buffer when the buffer or the top states change. Begin resets the stack to
 * a single all-null entry. Callers then push and pop states and get a buffer through one of the
 * Use methods before writing into it. A push or pop only marks the stack as changed. The
 * comparison and any restart happen at the next Use call. End closes the current buffer, and Flush
 * closes it and reopens it with the top states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Evtero.Dev;
using Evtero.Graphics.States;

namespace Evtero.Graphics.Batching
{
    public class BatchStateManager
    {
        /// <summary>
        /// The Use methods index these arrays with the integer type they are given, so that value
        /// must be a valid index into the matching array.
        /// </summary>
        readonly IQuadRenderBuffer[] _quadRenderBuffers;
        readonly IPrimitiveRenderBuffer[] _primitiveRenderBuffers;
        readonly IQuadRenderBuffer[] _quadInstancedRenderBuffers;
        readonly IRenderObjectBuffer _renderObjectBuffer;

        /// <summary>
        /// Nothing assigns this after construction, so it is the all-null base entry that Begin
        /// puts at the bottom of the stack.
        /// </summary>
        readonly BatchStates _states;
        readonly Stack<BatchStates> _statesStack;

        IRenderBuffer _currentRenderBuffer;
        /// <summary>
        /// Set by any push or pop. Cleared once the top entry has been compared with, or passed to,
        /// the current buffer.
        /// </summary>
        bool _stackChanged;
        /// <summary>
        /// The states the current buffer was last begun with. Compared with the stack top to decide
        /// whether a restart is needed.
        /// </summary>
        BatchStates _lastDrawingStates;

        public BatchStateManager(RenderSupport support, IRenderBuffer currentRenderBuffer)
        {
            _quadRenderBuffers = support.QuadRenderBuffers;
            _primitiveRenderBuffers = support.PrimitiveRenderBuffers;
            _quadInstancedRenderBuffers = support.QuadInstancedRenderBuffers;
            _renderObjectBuffer = support.RenderObjectBuffer;
            _statesStack = new Stack<BatchStates>();
            _states = new BatchStates();
            _currentRenderBuffer = currentRenderBuffer;
        }

        public IQuadRenderBuffer UseQuadRenderBuffer(int intType)
        {
            var buffer = _quadRenderBuffers[intType];
            UseRenderBuffer(buffer);
            return buffer;
        }

        public IQuadRenderBuffer UseQuadInstancedRenderBuffer(int intType)
        {
            var buffer = _quadInstancedRenderBuffers[intType];
            UseRenderBuffer(buffer);
            return buffer;
        }

        public IPrimitiveRenderBuffer UsePrimitiveRenderBuffer(int intType)
        {
            var buffer = _primitiveRenderBuffers[intType];
            UseRenderBuffer(buffer);
            return buffer;
        }

        public IRenderObjectBuffer UseRenderObjectBuffer()
        {
            UseRenderBuffer(_renderObjectBuffer);
            return _renderObjectBuffer;
        }

        public void Begin()
        {
            // Begin must run before any push, peek or Use call, because those read the stack top
            // and Peek throws on an empty stack.
            _statesStack.Clear();
            _statesStack.Push(_states);
            _lastDrawingStates = _states;
            _stackChanged = false;

            // Every argument is null, matching the base entry. InstancedQuadRenderBuffer, for one,
            // replaces null states with RenderSupport defaults.
            _currentRenderBuffer.BeginRender(
                           null,
                           null,
                           null,
                           null,
                           null,
                           null);
        }

        public void End()
        {
            _currentRenderBuffer.EndRender();
        }

        public void Flush()
        {
            // Ending and reopening with the same states makes the buffer submit what it has
            // collected without waiting for a state change.
            _currentRenderBuffer.EndRender();
            _stackChanged = false;
            BatchStates s = _statesStack.Peek();
            _lastDrawingStates = s;

            _currentRenderBuffer.BeginRender(
                s.BlendState,
                s.SamplerState,
                s.RasterizerContext,
                s.StencilState,
                s.ProjectionState,
                s.Effect);
        }

        public BatchStates PeekStates()
        {
            return _statesStack.Peek();
        }

        public void PushStates(Effect effect)
        {
            PushStates(null, null, null, null, null, effect);
        }

        public void PushStates(BlendState blendState, Effect effect)
        {
            PushStates(blendState, null, null, null, null, effect);
        }

        /// <summary>
        /// Because BatchStates is a struct, s is a copy of the top entry. Null arguments keep the
        /// inherited value, and the entry below is left untouched. For example, with BlendState A
        /// on top, PushStates(effect: E) pushes {A, E}, and a later PopStates returns to {A}.
        /// </summary>
        public void PushStates(BlendState blendState = null,
                        SamplerState samplerState = null,
                        RasterizerContext rasterContext = null,
                        StencilState stencilState = null,
                        ProjectionState projectionState = null,
                        Effect effect = null)
        {
            BatchStates s = _statesStack.Peek();
            if (blendState != null)
                s.BlendState = blendState;
            if (samplerState != null)
                s.SamplerState = samplerState;
            if (rasterContext != null)
                s.RasterizerContext = rasterContext;
            if (stencilState != null)
                s.StencilState = stencilState;
            if (projectionState != null)
                s.ProjectionState = projectionState;
            if (effect != null)
                s.Effect = effect;
            _statesStack.Push(s);
            _stackChanged = true;
        }

        /// <summary>
        /// Pushes the given set as it is, so null fields here do not inherit from the entry below.
        /// </summary>
        public void PushStates(BatchStates state)
        {
            _statesStack.Push(state);
            _stackChanged = true;
        }

        /// <summary>
        /// Popping the base entry leaves the stack empty, and the next Peek then throws.
        /// </summary>
        public BatchStates PopStates()
        {
            _stackChanged = true;
            return _statesStack.Pop();
        }

        [Conditional("DEBUG")]
        void CheckState(ref BatchStates state)
        {
            if (DebugOptions.DisableBatchState)
            {
                state.BlendState = null;
                state.SamplerState = null;
                state.RasterizerContext = null;
                state.StencilState = null;
                state.ProjectionState = null;
                state.Effect = null;
            }
        }

        void UseRenderBuffer(IRenderBuffer renderBuffer)
        {
            // Ending the old buffer first submits its pending data with the states it was begun
            // with. The new buffer is then opened with the current top.
            if (_currentRenderBuffer != renderBuffer)
            {
                BatchStates s = _statesStack.Peek();
                _currentRenderBuffer.EndRender();

                renderBuffer.BeginRender(
                    s.BlendState, s.SamplerState, s.RasterizerContext, s.StencilState, s.ProjectionState, s.Effect);
                _lastDrawingStates = s;
                _stackChanged = false;

                _currentRenderBuffer = renderBuffer;
            }

            // A push followed by a matching pop leaves the top equal to _lastDrawingStates, so no
            // restart happens and the batch keeps growing.
            if (_stackChanged)
            {
                _stackChanged = false;
                BatchStates s = _statesStack.Peek();
                if (!s.Equals(_lastDrawingStates))
                {
                    _currentRenderBuffer.EndRender();
                    _currentRenderBuffer.BeginRender(
                        s.BlendState,
                        s.SamplerState,
                        s.RasterizerContext,
                        s.StencilState,
                        s.ProjectionState,
                        s.Effect);
                    _lastDrawingStates = s;
                }
            }
        }
    }
}
