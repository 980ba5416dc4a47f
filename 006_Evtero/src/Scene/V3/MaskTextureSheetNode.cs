/*
 * Swaps a mask model's texture for one frame of a texture sheet. The sheet's frame array is loaded
 * once during initialization and cached. Each draw then copies the texture at the index in Frame
 * into the mask before the base class draws. Properties are published through a static map that is
 * chained down to the base class.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Utils;

namespace Evtero.Scene.V3
{
	public class MaskTextureSheetNode : MaskModelNode
	{
		/// <summary>
		/// Stays null when no sheet name is set or the load returns null, and Draw then leaves the
		/// mask texture as it is.
		/// </summary>
		private TextureFrame[] _frames;
		public readonly IContentManager ContentManager;
		public string TextureSheetName;
		public int Frame;

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		/// <summary>
		/// One map shared by every instance, built once when the type is first used. Later
		/// registrations in the chain add to the same map.
		/// </summary>
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<MaskTextureSheetNode, string>("TextureSheetName", delegate(MaskTextureSheetNode o, string v)
			{
				o.TextureSheetName = v;
			}, (MaskTextureSheetNode o) => o.TextureSheetName);
			map.Register<MaskTextureSheetNode, int>("Frame", delegate(MaskTextureSheetNode o, int v)
			{
				o.Frame = v;
			}, (MaskTextureSheetNode o) => o.Frame, 0);
			// This type's properties are registered first, then the base class adds its own, so
			// the map covers the whole hierarchy.
			return MaskModelNode.RegisterProperties(map);
		}

		public MaskTextureSheetNode(Game game, IContentManager manager, int capacity = 0) : base(game, capacity)
		{
			ContentManager = manager;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			if (!string.IsNullOrEmpty(TextureSheetName))
			{
				TextureSheet textureSheet = ContentManager.Load<TextureSheet>(TextureSheetName);
				if (textureSheet != null)
				{
					_frames = textureSheet.FrameArray;
				}
			}
		}

		public override void Draw(GameTime time, RenderSupport renderSupport)
		{
			if (_frames != null)
			{
				// Frame indexes the cached array directly, so it must lie between 0 and the array
				// length minus one. For example, with 8 frames the valid values are 0 to 7.
				MaskModel.MaskTexture = _frames[Frame].Texture;
			}
			base.Draw(time, renderSupport);
		}
	}
}
