/*
 * Plain data records for a scene resource format: node types with their property and method type
 * tables, signal translators, states and texture-output links. The struct holds no logic and does
 * no range checking. Kinds are int constants declared inside each struct rather than enums. Fields
 * such as Type, StateType and OutputTypes therefore carry raw integers, and readers must compare
 * them against those constants. Fields named as indices are plain uint or UnsafeIntArray values.
 * Nothing here checks that they point at existing entries.
 */
using Evtero.Utils;

namespace Evtero.Resource.Scene.V3
{
	#region Node type resources

	/// <summary>
	/// Node codes run from 0 to 62 with gaps at 15 and 40. A code is therefore not a dense
	/// position, and the values 15 and 40 match no constant.
	/// </summary>
	public struct NodeTypeResource
	{
		public const int AbstractNode = 0;
		public const int SoundNode = 1;
		public const int StreamingNode = 2;
		public const int TexturedMeshNode = 3;
		public const int SkinnerNode = 4;
		public const int SpriteNode = 5;
		public const int TileNode = 6;
		public const int NinePatchNode = 7;
		public const int TextureRendererNode = 8;
		public const int VideoSpriteNode = 9;
		public const int BitmapTextNode = 10;
		public const int TtfTextNode = 11;
		public const int MultilineBitmapTextNode = 12;
		public const int MultilineTtfTextNode = 13;
		public const int ParticleNode = 14;
		public const int ContainerNode = 16;
		public const int ControlNode = 17;
		public const int ScreenAlignmentNode = 18;
		public const int CullingNode = 19;
		public const int SoundModelNode = 20;
		public const int AttitudeNode = 21;
		public const int ParallaxNode = 22;
		public const int RenderStateNode = 23;
		public const int ColorCorrectionNode = 24;
		public const int MaskTextureNode = 25;
		public const int MaskTextureSheetNode = 26;
		public const int MaskVideoFrameNode = 27;
		public const int RenderTargetNode = 28;
		public const int BlurNode = 29;
		public const int GlowNode = 30;
		public const int WidgetNode = 31;
		public const int TextureNode = 32;
		public const int ButtonNode = 33;
		public const int CheckBox = 34;
		public const int TtfTextEdit = 35;
		public const int BitmapTextEdit = 36;
		public const int BoneNode = 37;
		public const int ProgressNode = 38;
		public const int LightContentNode = 39;
		public const int LayeredBitmap2TextNode = 41;
		public const int LayeredBitmap3TextNode = 42;
		public const int MultiMaskTextureNode = 43;
		public const int LinearLayoutGroupNode = 44;
		public const int SpriteLayoutNode = 45;
		public const int TextLayoutNode = 46;
		public const int SizeLayoutNode = 47;
		public const int BoundsLayoutNode = 48;
		public const int ProjectionBoundsNode = 49;
		public const int Blur2Node = 50;
		public const int Glow2Node = 51;
		public const int MeshNode = 52;
		public const int LayoutGroupNode = 53;
		public const int RasterizerNode = 54;
		public const int SpriteScrollBarNode = 55;
		public const int NinePatchScrollBarNode = 56;
		public const int TileScrollBarNode = 57;
		public const int VertexColorModelNode = 58;
		public const int TextBlockLayoutNode = 59;
		public const int LightMapNode = 60;
		public const int LightMapRendererNode = 61;
		public const int TexturedSkinnerNode = 62;

		/// <summary>
		/// This is one past the highest code (62), not the number of named codes. With the two gaps
		/// there are 61 named values, so a table sized by this count has two slots no constant
		/// fills.
		/// </summary>
		public const int NodeTypesCount = 63;

		/// <summary>
		/// Holds one of the node codes above. Being a plain int, it can equally hold a gap value or
		/// one at or above NodeTypesCount.
		/// </summary>
		public int Type;
		public PropertyTypeResource[] PropertyTypes;
		public MethodTypeResource[] MethodTypes;
	}

	public struct PropertyTypeResource
	{
		public const int Bool = 0;
		public const int Int = 1;
		public const int Float = 2;
		public const int Vector2D = 3;
		public const int Size = 4;
		public const int Rectangle = 5;
		public const int Color = 6;
		public const int String = 7;
		public const int ColorF = 12;

		/// <summary>
		/// This is one past ColorF (12). Codes 8 to 11 lie below the count but name no constant, so
		/// a table indexed by property type has four unnamed slots.
		/// </summary>
		public const int PropertyTypesCount = 13;

		public string Name;
		/// <summary>
		/// Holds one of the property type codes above, as a raw int.
		/// </summary>
		public int Type;
	}

	#endregion

	#region Event handler resources

	public struct SignalEventTranslatorResource
	{
		public uint SourceIndex;
		public string SignalName;
		public UnsafeIntArray ParameterTypes;
		public UnsafeIntArray TargetStates;
		public UnsafeIntArray TargetRules;
	}

	#endregion

	#region State resource

	public struct StateResource
	{
		public const int ExclusiveState = 0;
		public const int ParallelState = 1;
		public const int FinalState = 2;
		/// <summary>
		/// The three state codes are dense, so StateType values 0 to 2 cover every named kind and 3
		/// equals this count.
		/// </summary>
		public const int StateTypesCount = 3;

		public int StateType;
		public string Id;
		public UnsafeIntArray Children;
	}

	#endregion

	#region Linking publicly accessible nodes with their subordinate objects ("Texture Output")

	public struct TextureOutputResource
	{
		/// <summary>
		/// Output kind codes run from 0 to 6 with no gaps.
		/// </summary>
		public const int TextureRendererOutput = 0;
		public const int MaskModelOutput = 1;
		public const int BlurOutput = 2;
		public const int GlowOutput = 3;
		public const int MeshOutput = 4;
		public const int SkinnedMeshOutput = 5;
		public const int LightMapOutput = 6;

		public uint TargetRendererNodeIndex;
		public UnsafeIntArray OutputTypes;
		public UnsafeIntArray OutputNodeIndices;
	}

	#endregion
}
