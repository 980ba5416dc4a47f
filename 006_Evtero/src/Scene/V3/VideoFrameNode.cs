/*
 * Draws a VideoFrame's texture through an effect matched to the video's format. Setting
 * VideoDescription picks the effect interface bit for that format and sizes the source frame to
 * the full video frame. Update keeps the custom models, and Draw combines the node's bit with the
 * current base effect. When the combined bit mask changes, Draw recomposes the effect, configures
 * it for the frame and models, and renders inside a pushed batch state.
 */
using System;

using Evtero.Graphics;
using Evtero.Models;
using V2TextureRenderer=Evtero.Renderers.TextureRenderer;
using Evtero.Video;

namespace Evtero.Scene.V3
{
	public class VideoFrameNode : TextureRendererNode {
		private AbstractModel[] _modelCollection;
		private VideoDescription _videoDescription;

        private int _effectTypeMask;
        private int _currentEffectMask;
        private Effect _effect;

        public VideoFrame VideoFrame;

        public VideoFrameNode(Game game) : base(game) {}

		public VideoDescription VideoDescription
		{
			get { return _videoDescription; }
			// Any non-null description recomputes the effect bit and the source rectangle. For
			// example, a 640x360 description yields the rectangle (0, 0, 640, 360).
			set {
				if (_videoDescription != value) {
					_videoDescription = value;
					if (_videoDescription != null) {
						Type effectType = VideoFrameEffectBinder.DefaultBinder.Description2EffectType(_videoDescription);
						_effectTypeMask = EffectRegistrator.DefaultEffectRegistrator.GetInterfaceBit(effectType);
						
						TextureRenderer.SourceFrame = new Rectangle (0, 0,
						                                             (int)_videoDescription.FrameWidth,
						                                             (int)_videoDescription.FrameHeight);
					}
				}
			}
		}

		public override void Update (GameTime time, Evtero.Models.TransformModel transformModel, AbstractModel[] customModels)
		{
			base.Update (time, transformModel, customModels);
			// These models are kept so that the next Draw can apply them to the effect.
			_modelCollection = customModels;
		}
        public override void Draw (GameTime time, RenderSupport renderSupport) {
            if (VideoFrame != null) {
				// The node's bit is ORed with the interfaces of the effect on top of the state
				// stack. For example, a node mask of 4 over a base mask of 1 gives 5, and the
				// effect is rebuilt only when this value differs from the last one. ComposeEffect
				// receives the base effect and the node's own mask.
				int targetEffectMask = _effectTypeMask;

				Effect baseEffect = renderSupport.BatchStateManager.PeekStates().Effect;
				if (baseEffect != null) targetEffectMask |= baseEffect.ImplementedInterfacesMask;

				if (_currentEffectMask != targetEffectMask) {
					_currentEffectMask = targetEffectMask;
					_effect = RenderSupport.EffectFactory.ComposeEffect(baseEffect, _effectTypeMask);
				}
				if (_effect != null) {
					VideoFrameEffectBinder.DefaultBinder.SetupEffect(_effect, VideoFrame);
					ModelEffectBinder.DefaultModelEffectBinder.ApplyModelsToEffect(_modelCollection, _effect);
				}
                
				TextureRenderer.Texture = VideoFrame.FrameTexture;
				
				// The effect is pushed for the base draw only and popped right after, so later
				// nodes see the previous batch state.
				renderSupport.BatchStateManager.PushStates(_effect);
				base.Draw(time, renderSupport);
				renderSupport.BatchStateManager.PopStates();
            }
        }
    }
}
