/*
 * Chooses which icon object to draw for a reel entity. Animated requests and entities whose Blur
 * flag is false use the base lookup. Blurred entities get the blurred twin from ClassicIconModel.
 * ClassicAfterBrakingSystem clears the flag when an entity stops.
 */
#region Using Directives

using Evtero.Entities;
using Evtero.Scene.V2;
using Evtero.Utils;
using ReelsEngine;
using ReelsEngine.ReelsSceneObjects;
using ReelsEngine.Systems;

#endregion

namespace SOLMETOR.Areas.Machine.Reels
{
	internal class ClassicUpdateRenderSystem : UpdateRenderSystem
	{
		private readonly Index _blurIndex;
		private readonly ClassicIconModel _iconModel;

		public ClassicUpdateRenderSystem(Engine engine, InternalReelsConfig config, ClassicIconModel iconModel,
			IReelsIconsObject iconRenderObject, IReelsIconsObject animIconRenderObject) : base(engine, config, iconModel,
				iconRenderObject,
				animIconRenderObject)
		{
			_blurIndex = engine.GetComponentIndex(ClassicReelEngine.BlurComponentName);

			_iconModel = iconModel;
		}

		protected override SceneObject GetIcon(Entity entity, int reel, int drawableId, bool animated = false)
		{
			if (animated)
			{
				return base.GetIcon(entity, reel, drawableId, true);
			}

			// The blur check applies only to static icons; animated icons have already returned
			// above.
			bool blur = entity.Get<bool>(_blurIndex);

			if (!blur)
			{
				return base.GetIcon(entity, reel, drawableId, false);
			}

			else
			{
				var iconModelClassic = (ClassicIconModel)_iconModel;

				// Returns null for the gap id, and the model throws for an id that has no blurred
				// twin.
				var iconClassic = iconModelClassic.BlurredIcon(drawableId);

				return iconClassic;
			}
		}
	}
}
