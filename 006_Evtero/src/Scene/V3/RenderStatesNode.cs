/*
 * Container node that applies an optional set of render states around the drawing of its children.
 * Each state setter records in a flags field whether that state is set. When any state is set,
 * Draw binds the cached models to the effect if there is one, pushes all six states, draws the
 * children and pops; otherwise it only draws the children. Update keeps the model array for Draw.
 */
using System;
using Evtero.Graphics;
using Evtero.Graphics.States;
using Evtero.Models;

namespace Evtero.Scene.V3
{
	public class RenderStatesNode : ContainerNode
	{
		/// <summary>
		/// One bit per state; a setter sets its bit for a non-null value and clears it for null, so
		/// zero means there is nothing to push.
		/// </summary>
		[Flags]
		protected enum States
		{
			BlendState = 0x01,
			SamplerState = 0x02,
			RasterContext = 0x04,
			StencilState = 0x08,
			ProjectionState = 0x10,
			Effect = 0x20,
		}

		private ProjectionState _projectionState;
		private BlendState _blendState;
		private SamplerState _samplerState;
		private RasterizerContext _rasterContext;
		private StencilState _stencilState;
		private Effect _effect;
		private States _statesFlags;

		private AbstractModel[] _customModels;
		
		public RenderStatesNode(Game game, int capacity = 0)
			: base (game, capacity)
		{
			_statesFlags = 0;
			// Until the first Update, Draw binds an effect against this empty collection.
			_customModels = EmptyModelCollection;
		}

		public ProjectionState ProjectionState
		{
			get { return _projectionState; }
			set
			{
				_projectionState = value;
				if (value != null) _statesFlags |= States.ProjectionState;
				else _statesFlags &= ~States.ProjectionState;
			}
		}

		public BlendState BlendState
		{
			get { return _blendState; }
			set
			{
				_blendState = value;
				if (value != null) _statesFlags |= States.BlendState;
				else _statesFlags &= ~States.BlendState;
			}
		}

		public SamplerState SamplerState
		{
			get { return _samplerState; }
			set
			{
				_samplerState = value;
				if (value != null) _statesFlags |= States.SamplerState;
				else _statesFlags &= ~States.SamplerState;
			}
		}

		public RasterizerContext RasterizerContext
		{
			get { return _rasterContext; }
			set
			{
				_rasterContext = value;
				if (value != null) _statesFlags |= States.RasterContext;
				else _statesFlags &= ~States.RasterContext;
			}
		}

		public StencilState StencilState
		{
			get { return _stencilState; }
			set
			{
				_stencilState = value;
				if (value != null) _statesFlags |= States.StencilState;
				else _statesFlags &= ~States.StencilState;
			}
		}

		public Effect Effect
		{
			get { return _effect; }
			set
			{
				_effect = value;
				if (value != null) _statesFlags |= States.Effect;
				else _statesFlags &= ~States.Effect;
			}
		}

		public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
		{
			base.Update(time, transformModel, customModels);
			// Only the reference is kept, so when the caller reuses a buffer, as
			// ReferenceModelNode does with its own, Draw reads that buffer's latest contents.
			_customModels = customModels;
		}

		public override void Draw(GameTime time, RenderSupport renderSupport)
		{
			if (_statesFlags != 0)
			{
				if (_effect != null)
				{
					ModelEffectBinder.DefaultModelEffectBinder.ApplyModelsToEffect(_customModels, _effect);
				}
				// All six are pushed even if only one is set, so unset states reach the manager as
				// null.
				renderSupport.BatchStateManager.PushStates(_blendState, _samplerState, _rasterContext, _stencilState, _projectionState, _effect);
				base.Draw(time, renderSupport);
				// Each push is matched by one pop after the children are drawn.
				renderSupport.BatchStateManager.PopStates();
			}
			else
			{
				base.Draw(time, renderSupport);
			}
		}
	}
}
