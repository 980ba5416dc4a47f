/*
 * A sprite object with a concrete SpriteRenderer that loads a SpriteFrameSheet by name from the
 * content manager during initialization. It adds stretch mode and stretch direction to the
 * inherited property map, published under the names DimensionSource and DimensionSourceScale with
 * int variants. Those properties go through NormalSpriteRenderer, which casts the stored renderer
 * back to SpriteRenderer.
 */
namespace Evtero.Scene.V2 {
	using Evtero.Components;
	using Evtero.Content;
	using Evtero.Graphics;
	using Evtero.Renderers;
	
	public class SpriteSceneObject : SpriteRendererSceneObject {
		
		public readonly IContentManager ContentManager;		
		public string SpriteName;
		
		public readonly new static PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public override PropertyMap GetPropertyMap() {
			return PropertyMap;
		}

		protected static new PropertyMap RegisterProperties(PropertyMap map) {
			map.Register<SpriteSceneObject, string>("SpriteName", (o, v) => o.SpriteName = v, o => o.SpriteName, default(string));
			// DimensionSource maps to StretchMode and DimensionSourceScale maps to
			// StretchDirection, with a default of None and Both respectively.
			map.Register<SpriteSceneObject, StretchMode>("DimensionSource", (o, v) => o.NormalSpriteRenderer.StretchMode = v, o => o.NormalSpriteRenderer.StretchMode, StretchMode.None);
			map.Register<SpriteSceneObject, StretchDirection>("DimensionSourceScale", (o, v) => o.NormalSpriteRenderer.StretchDirection = v, o => o.NormalSpriteRenderer.StretchDirection, StretchDirection.Both);
			map.Register<SpriteSceneObject, int>("DimensionSource2", (o, v) => o.NormalSpriteRenderer.StretchMode = (StretchMode) v, o => (int) o.NormalSpriteRenderer.StretchMode, default(int));
			map.Register<SpriteSceneObject, int>("DimensionSourceScale2", (o, v) => o.NormalSpriteRenderer.StretchDirection = (StretchDirection) v, o => (int) o.NormalSpriteRenderer.StretchDirection, default(int));
			return SpriteRendererSceneObject.RegisterProperties(map);
		}

		
		/// <summary>
		/// The renderer created here is a SpriteRenderer, which is what the direct cast in
		/// NormalSpriteRenderer relies on.
		/// </summary>
		public SpriteSceneObject(Game game, IContentManager manager) : base(game, new SpriteRenderer()) {
			ContentManager = manager;
		}
		
		
		public SpriteRenderer NormalSpriteRenderer {
			// A direct cast, so it throws InvalidCastException if the stored renderer is any other
			// type.
			get { return (SpriteRenderer) SpriteRenderer; }
		}
		

		protected override void OnInitialize() {
			base.OnInitialize();
			// When SpriteName is null or empty no load happens, and the renderer keeps whatever
			// sheet it already has.
			if(!string.IsNullOrEmpty(SpriteName))
				SpriteRenderer.SpriteFrameSheet = ContentManager.Load<SpriteFrameSheet>(SpriteName);
		}
	}
}
