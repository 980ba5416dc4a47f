/*
 * Wraps a TextureRenderer in a scene object and exposes the renderer's stretch mode, stretch
 * direction, source offset and source dimension through a static property map. The map also holds
 * a flag that makes the source dimension follow the object's own size. Each Update copies Size
 * into the renderer, and also into SourceDimension when that flag is set. DrawSelf then draws with
 * the world position, origin, transform and color from TransformModel into the render support's
 * quad batch.
 */
namespace Evtero.Scene.V2
{
	using Evtero;
	using Evtero.Components;
	using Evtero.Events;
	using Evtero.Graphics;
	using Evtero.Models;
	using Evtero.Renderers;
	using Evtero.Scene;

	/// <summary>
	/// Represents a SceneObject that can render a <see cref="TextureRenderer"/>
	/// </summary>
	public class TextureRendererSceneObject : SceneObject
	{
		/// <summary>
		/// Each subclass in this hierarchy declares its own static map and overrides
		/// GetPropertyMap, so lookups use the map of the most derived type.
		/// </summary>
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<TextureRendererSceneObject, StretchMode>(
				name: "DimensionSource",
				setter: (o, v) => o.TextureRenderer.StretchMode = v,
				getter: (o) => o.TextureRenderer.StretchMode,
				defaultValue: StretchMode.None
			);

			map.Register<TextureRendererSceneObject, StretchDirection>(
				name: "DimensionSourceScale",
				setter: (o, v) => o.TextureRenderer.StretchDirection = v,
				getter: (o) => o.TextureRenderer.StretchDirection,
				defaultValue: StretchDirection.Both
			);

			// The int-typed entries reach the same renderer fields as the enum entries by casting.
			// A C# cast stores any int, including one that matches no named enum member.
			map.Register<TextureRendererSceneObject, int>(
				name: "DimensionSource2",
				setter: (o, v) => o.TextureRenderer.StretchMode = (StretchMode) v,
				getter: (o) => (int) o.TextureRenderer.StretchMode,
				defaultValue: (int) default(StretchMode)
			);

			map.Register<TextureRendererSceneObject, int>(
				name: "DimensionSourceScale2",
				setter: (o, v) => o.TextureRenderer.StretchDirection = (StretchDirection) v,
				getter: (o) => (int) o.TextureRenderer.StretchDirection,
				defaultValue: (int) default(StretchDirection)
			);

			map.Register<TextureRendererSceneObject, Vector2D>(
				name: "Offset",
				setter: (o, v) => o.TextureRenderer.SourceOffset = v,
				getter: (o) => o.TextureRenderer.SourceOffset
			);

			map.Register<TextureRendererSceneObject, Size>(
				name: "SourceDimension",
				setter: (o, v) => o.TextureRenderer.SourceDimension = v,
				getter: (o) => o.TextureRenderer.SourceDimension
			);

			// This value is kept on the scene object rather than the renderer, because only Update
			// reads it.
			map.Register<TextureRendererSceneObject, bool>(
				name: "DimensionFromSize",
				setter: (o, v) => o._dimensionFromSize = v,
				getter: (o) => o._dimensionFromSize,
				defaultValue: false
			);

			// This object's entries are registered before the base class's entries, so one map
			// holds both levels.
			return SceneObject.RegisterProperties(map);
		}

		private bool _dimensionFromSize;
		public readonly TextureRenderer TextureRenderer;

		public TextureRendererSceneObject(Game game) : base(game)
		{
			TextureRenderer = new TextureRenderer();
		}

		public override void Update(GameTime time, TransformModel transformModel, ColorCorrectionModel colorModel, AbstractModel[] customModels)
		{
			base.Update(time, transformModel, colorModel, customModels);
			// The renderer's Size is reassigned on every Update, so changes to the object's Size
			// reach the next draw.
			this.TextureRenderer.Size = Size;
			if (_dimensionFromSize)
			{
				// When the flag is on, the whole object area becomes the source region. For
				// example, a 64x32 object samples a 64x32 source rectangle, and any value set
				// directly through SourceDimension is overwritten.
				this.TextureRenderer.SourceDimension = Size;
			}
		}

		protected override void DrawSelf(GameTime time, RenderSupport renderSupport)
		{
			TextureRenderer.Draw(
				position: this.TransformModel.worldPosition,
				origin: this.TransformModel.origin,
				transform: this.TransformModel.worldTransform,
				color: this.TransformModel.worldColor,
				quadBatch: renderSupport.QuadBatch
			);
		}
	}
}
