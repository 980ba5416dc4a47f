/*
 * Turns serialized scene node resources into a live tree of SceneObject instances. BuildNodes
 * walks nodeIndices in order and looks up a builder delegate in a static table by each resource's
 * node type number. It stores each result in a shared NodeArray slot. Every builder creates one
 * concrete scene object and hands it to CopyFields, which assigns the serialized property values
 * through reflection holders and attaches children already built at earlier slots. Children are
 * found by backward offsets from the current slot, so nodeIndices must list children before their
 * parents, and the last node built is returned as the root.
 */
using System;
using Evtero.Components;
using Evtero.Content;
using Evtero.Layouts.Elements;
using Evtero.Layouts.Segments;
using Evtero.Resource.Scene.V3;
using Evtero.Scene.Builders.V3;
using Evtero.Scene.V2.Layout;
using Evtero.Scene.V2.Widgets;
using Evtero.Utils;
using NodeBuildFunc = System.Func<Evtero.Scene.V2.Builders.V3.NodeBuilder, Evtero.Resource.Scene.V3.ContainerResource, Evtero.Scene.V2.Builders.V3.NodeArray, Evtero.Scene.V2.SceneObject>;
using BitmapTextEdit = Evtero.Scene.V2.Widgets.BitmapTextEdit;
using TtfTextEdit = Evtero.Scene.V2.Widgets.TtfTextEdit;
using CheckBox = Evtero.Scene.V2.Widgets.CheckBox;
using Button = Evtero.Scene.V2.Widgets.Button;
using ProgressBar = Evtero.Scene.V2.Widgets.ProgressBar;

namespace Evtero.Scene.V2.Builders.V3
{
	public sealed class NodeBuilder
	{
		/// <summary>
		/// Passed to the constructor of every node this builder creates.
		/// </summary>
		private readonly Game _game;
		private readonly IContentManager _contentManager;
		/// <summary>
		/// Set by each BuildNodes call and read by the static builders through their instance
		/// argument; a later call replaces it, so builds that overlap on one instance share
		/// whichever table was set last.
		/// </summary>
		private NodeReflectInfo[ ] _reflectInfos;

		/// <summary>
		/// The position of each delegate is the node type number it handles: NodeType.Type 16
		/// selects BuildContainerNode and 54 selects BuildRasterizerNode. The table spans type
		/// numbers 0 to 62. BuildNodes invokes the delegate without a check, so a resource whose
		/// type slot holds null ends in a NullReferenceException.
		/// </summary>
		private static NodeBuildFunc[ ] CreateNodeBuildFunctions( )
		{
			return new NodeBuildFunc[ ]
			{
				null,
				BuildSoundNode,
				BuildStreamingNode,
				BuildTexturedMeshNode,
				null,
				BuildSpriteNode,
				BuildTileNode,
				BuildNinePatchNode,
				BuildTextureRendererNode,
				BuildVideoSpriteNode,
				BuildBitmapTextNode,
				BuildTtfTextNode,
				BuildMultilineBitmapTextNode,
				BuildMultilineTtfTextNode,
				BuildParticleNode,
				null,
				BuildContainerNode,
				null,
				BuildScreenAlignmentNode,
				null,
				null,
				null,
				null,
				null,
				null,
				BuildMaskTextureNode,
				null,
				null,
				BuildRenderTargetNode,
				BuildBlurNode,
				BuildGlowNode,
				null,
				null,
				BuildButtonNode,
				BuildCheckBoxNode,
				BuildTtfTextEditNode,
				BuildBitmapTextEditNode,
				null,
				BuildProgressNode,
				null,
				null,
				BuildLayeredBitmap2TextNode,
				BuildLayeredBitmap3TextNode,
				BuildMultiMaskTextureNode,
				BuildLinearLayoutGroupNode,
				BuildSpriteLayoutElementNode,
				BuildTextLayoutElementNode,
				BuildSizeLayoutElementNode,
				BuildBoundsLayoutElementNode,
				BuildProjectionBoundsNode,
				BuildBlur2Node,
				BuildGlow2Node,
				BuildMeshNode,
				BuildLayoutGroupNode,
				BuildRasterizerNode,
				null,
				null,
				null,
				BuildVertexColorModelNode,
				BuildTextBlockLayoutElementNode,
				null,
				null,
				null
			};
		}

		/// <summary>
		/// Both arguments are kept for the lifetime of the builder; every node gets the game, and
		/// only some constructors also take the content manager.
		/// </summary>
		public NodeBuilder( Game game, IContentManager manager )
		{
			this._game = game;
			this._contentManager = manager;
		}

		/// <summary>
		/// nodeIndices gives the build order: slot i of the output holds the node made from
		/// nodeResources[nodeIndices[i]]. The result therefore has nodeIndices.Length nodes even if
		/// nodeResources is longer. reflectInfos is indexed by node type and supplies the property
		/// setters.
		/// </summary>
		public NodeBuilderResult BuildNodes( NodeReflectInfo[ ] reflectInfos, UnsafeIntArray nodeIndices, NodeResource[ ] nodeResources )
		{
			this._reflectInfos = reflectInfos;
			// With null or empty nodeResources this method sets neither Nodes nor Root on the
			// result.
			var result = new NodeBuilderResult( );

			// Allocate everything.
			if ( nodeResources != null && nodeResources.Length > 0 )
			{
				// Create the nodes only.
				var array = new NodeArray { Nodes = new SceneObject[ nodeIndices.Length ] };

				for ( var i = 0; i < nodeIndices.Length; i++ )
				{
					// Every resource is treated as a ContainerResource, and any other kind fails
					// this cast with InvalidCastException.
					var nodeResource = ( ContainerResource ) nodeResources[ nodeIndices[ i ] ];
					// Must be set before the builder runs, because CopyFields resolves child
					// offsets against CurrentIndex.
					array.CurrentIndex = i;
					// The delegate receives this builder and the shared array, which is how the
					// static builders reach _game, _contentManager, _reflectInfos and the slots
					// filled earlier.
					array.Nodes[ i ] = NodeBuildFunctions[ nodeResource.NodeType.Type ]( this, nodeResource, array );
				}

				// I don't want a copy.
				result.Nodes = array.Nodes;
				// Children always sit at lower slots than their parent, so the last slot is the
				// one node that no later node can adopt, and it is taken as the root. With three
				// slots where slot 2 lists offsets 1 and 2, slots 1 and 0 become its children and
				// slot 2 is Root.
				result.Root = array.Nodes[ array.Nodes.Length - 1 ];
			}

			return result;
		}

		/// <summary>
		/// Filled once by the static initializer before any instance uses it, and shared by all
		/// builders.
		/// </summary>
		private static readonly NodeBuildFunc[ ] NodeBuildFunctions = CreateNodeBuildFunctions( );

		#region Copy Fields
		/// <summary>
		/// Returns the node it was given, so each builder can construct and configure in a single
		/// expression.
		/// </summary>
		private static SceneObject CopyFields( NodeReflectInfo[ ] reflectInfos, ContainerResource nodeResource, SceneObject node, NodeArray array )
		{
			var nodeType = nodeResource.NodeType;
			// Holders are chosen by node type, so the reflect info at index Type must describe the
			// same class that the calling builder created.
			var propertyHolders = reflectInfos[ nodeType.Type ].PropertyHolder;
			// PropertiesIndices and PropertiesValue are parallel: value i is written through the
			// holder chosen by index i. The loop runs over the values' length, so the indices
			// array must be at least as long.
			var propertiesIndices = nodeResource.PropertiesIndices;
			var propertiesValues = nodeResource.PropertiesValue;

			// Set properties.
			for ( var i = 0; i < propertiesValues.Length; i++ )
			{
				var holder = propertyHolders[ propertiesIndices[ i ] ];
				// A null holder leaves that value unassigned rather than failing, so a property
				// with no setter in the reflect info is skipped.
				if ( holder != null )
				{
					holder.SetObject( node, propertiesValues[ i ] );
				}
			}

			var children = nodeResource.Children;
			for ( var i = 0; i < children.Length; i++ )
			{
				// Each child entry is a backward offset from the current slot: at CurrentIndex 5,
				// an offset of 2 attaches Nodes[3]. An offset must reach a slot below the current
				// one, because the current and later slots are not yet filled when this runs.
				node.AddChild( array.Nodes[ array.CurrentIndex - children[ i ] ] );
			}

			return node;
		}
		#endregion

		#region Build Node Functions
		/// <summary>
		/// Unlike the other builders this one takes the base NodeResource and casts it back. The
		/// cast holds for the ContainerResource that BuildNodes passes in.
		/// </summary>
		private static SceneObject BuildVertexColorModelNode( NodeBuilder instance, NodeResource resource, NodeArray array )
		{
			var nodeResource = ( ContainerResource ) resource;
			return CopyFields( instance._reflectInfos, nodeResource, new VertexColorModelSceneObject( instance._game ), array );
		}

		/// <summary>
		/// Builds a base SceneObject, so only the base class properties and children apply.
		/// </summary>
		private static SceneObject BuildContainerNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new SceneObject( instance._game ), array );
		}

		private static SceneObject BuildRasterizerNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new RasterizerSceneObject( instance._game ), array );
		}

		/// <summary>
		/// Constructors that take a content manager receive the builder's own instance, so all
		/// nodes from one builder share it.
		/// </summary>
		private static SceneObject BuildMeshNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new MeshSceneObject( instance._game, instance._contentManager ), array );
		}

		private static SceneObject BuildTexturedMeshNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new TexturedMeshSceneObject( instance._game, instance._contentManager ), array );
		}

		private static SceneObject BuildGlowNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new GlowSceneObject( instance._game ), array );
		}

		private static SceneObject BuildBlurNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new BlurSceneObject( instance._game ), array );
		}

		private static SceneObject BuildGlow2Node( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new Glow2SceneObject( instance._game ), array );
		}

		private static SceneObject BuildBlur2Node( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new Blur2SceneObject( instance._game ), array );
		}

		/// <summary>
		/// The widget names here resolve to the Evtero.Scene.V2.Widgets types through the aliases
		/// at the top of the file.
		/// </summary>
		private static SceneObject BuildTtfTextEditNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new TtfTextEdit( instance._game, instance._contentManager ), array );
		}

		private static SceneObject BuildBitmapTextEditNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new BitmapTextEdit( instance._game, instance._contentManager ), array );
		}

		private static SceneObject BuildCheckBoxNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new CheckBox( instance._game ), array );
		}

		private static SceneObject BuildButtonNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new Button( instance._game ), array );
		}

		private static SceneObject BuildProgressNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new ProgressBar( instance._game ), array );
		}

		private static SceneObject BuildMaskTextureNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new MaskTextureSceneObject( instance._game, instance._contentManager ), array );
		}

		private static SceneObject BuildMultiMaskTextureNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new MultiMaskTextureSceneObject( instance._game, instance._contentManager ), array );
		}

		private static SceneObject BuildRenderTargetNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new RenderTargetSceneObject( instance._game ), array );
		}

		/// <summary>
		/// Type 18 maps here, and the object built is a ScreenSceneObject.
		/// </summary>
		private static SceneObject BuildScreenAlignmentNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new ScreenSceneObject( instance._game ), array );
		}

		private static SceneObject BuildParticleNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new ParticleSceneObject( instance._game, instance._contentManager ), array );
		}

		private static SceneObject BuildVideoSpriteNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new VideoSpriteSceneObject( instance._game, instance._contentManager ), array );
		}

		private static SceneObject BuildBitmapTextNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new BitmapTextSceneObject( instance._game, instance._contentManager ), array );
		}

		private static SceneObject BuildLayeredBitmap2TextNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new LayeredBitmap2TextSceneObject( instance._game, instance._contentManager ), array );
		}

		private static SceneObject BuildLayeredBitmap3TextNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new LayeredBitmap3TextSceneObject( instance._game, instance._contentManager ), array );
		}

		private static SceneObject BuildTtfTextNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new TtfTextSceneObject( instance._game, instance._contentManager ), array );
		}

		private static SceneObject BuildTextureRendererNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new TextureRendererSceneObject( instance._game ), array );
		}

		private static SceneObject BuildNinePatchNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new NinePatchSceneObject( instance._game, instance._contentManager ), array );
		}

		private static SceneObject BuildTileNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new TileSceneObject( instance._game, instance._contentManager ), array );
		}

		private static SceneObject BuildSpriteNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new SpriteSceneObject( instance._game, instance._contentManager ), array );
		}

		private static SceneObject BuildMultilineBitmapTextNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new MultilineBitmapTextSceneObject( instance._game,
																									 instance._contentManager ), array );
		}

		private static SceneObject BuildMultilineTtfTextNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new MultilineTtfTextSceneObject( instance._game,
																								  instance._contentManager ), array );
		}

		/// <summary>
		/// This builder and BuildSoundNode are the only ones that pass a ComponentLifeMode, both
		/// using Auto.
		/// </summary>
		private static SceneObject BuildStreamingNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new StreamingSceneObject( instance._game, instance._contentManager, ComponentLifeMode.Auto ), array );
		}

		private static SceneObject BuildSoundNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new SoundSceneObject( instance._game, instance._contentManager, ComponentLifeMode.Auto ), array );
		}

		private static SceneObject BuildLinearLayoutGroupNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			// StrategyCollection carries its full namespace because both Evtero.Layouts.Segments
			// and Evtero.Layouts.Elements are imported, which would make the short name ambiguous.
			// Entries 2 and 1 of the segments collection are passed, in that order.
			return CopyFields( instance._reflectInfos, resource, new LinearLayoutGroupSceneObject( instance._game,
				Evtero.Layouts.Segments.StrategyCollection.DefaultStrategyCollection[ 2 ],
				Evtero.Layouts.Segments.StrategyCollection.DefaultStrategyCollection[ 1 ] ), array );
		}

		private static SceneObject BuildLayoutGroupNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			// Draws entry 0 from the elements collection, whereas the linear group draws from the
			// segments collection.
			return CopyFields( instance._reflectInfos, resource, new LayoutGroupSceneObject( instance._game, Evtero.Layouts.Elements.StrategyCollection.DefaultStrategyCollection[ 0 ] ), array );
		}

		private static SceneObject BuildSpriteLayoutElementNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new SpriteLayoutElementSceneObject( instance._game ), array );
		}

		private static SceneObject BuildTextLayoutElementNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new TextLayoutElementSceneObject( instance._game ), array );
		}

		private static SceneObject BuildTextBlockLayoutElementNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new TextBlockLayoutElementSceneObject( instance._game ), array );
		}

		private static SceneObject BuildSizeLayoutElementNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new SizeLayoutElementSceneObject( instance._game ), array );
		}

		private static SceneObject BuildBoundsLayoutElementNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			return CopyFields( instance._reflectInfos, resource, new BoundsLayoutElementSceneObject( instance._game ), array );
		}

		private static SceneObject BuildProjectionBoundsNode( NodeBuilder instance, ContainerResource resource, NodeArray array )
		{
			// Like the layout element builders above, this builder passes only the game.
			return CopyFields( instance._reflectInfos, resource, new ProjectionBoundsSceneObject( instance._game ), array );
		}
		#endregion
	}
}
