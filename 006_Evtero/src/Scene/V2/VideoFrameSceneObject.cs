/*
 * Draws the current decoded video frame as a texture through the inherited TextureRenderer, using
 * an effect composed from the object's Effect plus an interface bit derived from the video
 * description. Assigning a VideoDescription chooses the effect type, records its bit mask, sets
 * the source rectangle to the frame dimensions and composes the effect. EffectChanged recomposes
 * the effect with the stored mask. DrawSelf draws only while a VideoFrame is set, and brackets the
 * base draw with the effect's states.
 */
namespace Evtero.Scene.V2
{
	using System;
	using Evtero.Graphics;
	using Evtero.Models;
	using Evtero.Video;

	public class VideoFrameSceneObject : TextureRendererSceneObject
	{
		public VideoFrame VideoFrame;

		public VideoFrameSceneObject(Game game) : base(game)
		{
			EffectChanged += OnEffectChanged;
		}

		private VideoDescription _videoDescription;

		public VideoDescription VideoDescription 
		{
			get
			{
				return _videoDescription;
			}
			set
			{
				if (_videoDescription != value)
				{
					_videoDescription = value;
					if (_videoDescription != null)
					{
						Type effectType = VideoFrameEffectBinder.DefaultBinder.Description2EffectType(_videoDescription);

						// The mask is kept so that OnEffectChanged can rebuild the effect later
						// without the description.
						_effectTypeMask = EffectRegistrator.DefaultEffectRegistrator.GetInterfaceBit(effectType);
						// For example, a 1280x720 description gives Rectangle(0, 0, 1280, 720), so
						// the whole frame is sampled.
						TextureRenderer.SourceFrame = new Rectangle(0, 0, (int) _videoDescription.FrameWidth, (int) _videoDescription.FrameHeight);
						_effect = RenderSupport.EffectFactory.ComposeEffect(Effect, _effectTypeMask);
					}
				}
			}
		}
		
		private int _effectTypeMask;
        private Effect _effect;
        
		private void OnEffectChanged(Effect effect)
		{
			// Until a description is assigned, the mask keeps its default of 0.
			_effect = RenderSupport.EffectFactory.ComposeEffect(effect, _effectTypeMask);
		}

		protected override void DrawSelf(GameTime time, RenderSupport renderSupport)
		{
			if (VideoFrame != null)
			{
				TextureRenderer.Texture = VideoFrame.FrameTexture;
				if (_effect != null)
				{
					// Frame data and then custom model values are bound into the effect right
					// before drawing, so each draw uses the current frame.
					VideoFrameEffectBinder.DefaultBinder.SetupEffect(_effect, VideoFrame);
					if (this.ProcessedCustomModels != null)
					{
						ModelEffectBinder.DefaultModelEffectBinder.ApplyModelsToEffect(ProcessedCustomModels, _effect);
					}
				}

				// The push and pop surround only the base draw, which restores the previous batch
				// states for later objects.
				renderSupport.BatchStateManager.PushStates(_effect);
				base.DrawSelf(time, renderSupport);
				renderSupport.BatchStateManager.PopStates();
			}
		}
	}
}
