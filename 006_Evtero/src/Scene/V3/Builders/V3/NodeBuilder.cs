/*
 * Turns a flat list of node resources into a linked scene node graph. BuildNodes walks the index
 * list in order and looks up a builder delegate in a static table keyed by the resource's type
 * number. Each builder constructs one node with the game and content manager, then calls a
 * CopyFields variant. For container types, that variant first links children from slots already
 * built, found by a backward offset, and then assigns property values through the per-type
 * property holders. The reflection table is stored on the instance for the length of each
 * BuildNodes call, and the last node built becomes the root.
 */
using System;
using Evtero.Components;
using Evtero.Content;
using Evtero.Layouts.Segments;
using Evtero.Models;
using Evtero.Resource.Scene.V3;
using Evtero.Scene.Builders.V3;
using Evtero.Scene.V3;
using Evtero.Scene.V3.Layout;
using Evtero.Scene.V3.Widgets;
using Evtero.Utils;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.ES20;
using BitmapTextNode = Evtero.Scene.V3.BitmapTextNode;
using ControlNode = Evtero.Scene.V3.ControlNode;
using RenderTargetNode = Evtero.Scene.V3.RenderTargetNode;
using ScreenAlignmentNode = Evtero.Scene.V3.ScreenAlignmentNode;
using TtfTextNode = Evtero.Scene.V3.TtfTextNode;
using WidgetNode = Evtero.Scene.V3.Widgets.WidgetNode;

namespace Evtero.Scene.V3.Builders.V3
{
	/// <summary>
	/// Creates nodes from NodeResources. Fields are
	/// copied or assigned by reflection.
	/// </summary>
	public sealed class NodeBuilder
	{
		/// <summary>
		/// Passed to every node constructor; set once in the constructor and never reassigned.
		/// </summary>
		private readonly Game game;

		/// <summary>
		/// Handed to node types whose constructors take a content manager, such as sprites, text,
		/// sound and mesh nodes.
		/// </summary>
		private readonly IContentManager contentManager;

		/// <summary>
		/// The initialized reflection information.
		/// </summary>
		private NodeReflectInfo[] reflectInfos;

		// ReSharper disable UnusedParameter

		#region Build node functions
		
		private static Func<NodeBuilder, NodeResource, NodeArray, AbstractNode>[] CreateNodeBuildFunctions()
		{
			// Table size 63 covers type numbers 0 to 62. A resource's NodeType.Type is used
			// directly as the index, so any value outside that range throws
			// IndexOutOfRangeException in BuildNodes.
			var functions = new Func<NodeBuilder, NodeResource, NodeArray, AbstractNode>[63];

			// Each entry receives the builder (for game, content manager and reflectInfos), the
			// resource, and the shared NodeArray. Only container-style builders read the array.
			functions[0] = BuildAbstractNode;
			functions[1] = BuildSoundNode;
			functions[2] = BuildStreamingNode;
			functions[3] = BuildTexturedMeshNode;
			functions[4] = BuildSkinnerNode;
			functions[5] = BuildSpriteNode;
			functions[6] = BuildTileNode;
			functions[7] = BuildNinePatchNode;
			functions[8] = BuildTextureRendererNode;
			functions[9] = BuildVideoSpriteNode;
			functions[10] = BuildBitmapTextNode;
			functions[11] = BuildTtfTextNode;
			functions[12] = BuildMultilineBitmapTextNode;
			functions[13] = BuildMultilineTtfTextNode;
			functions[14] = BuildParticleNode;
			// Slot 15 is never assigned and stays null, like slots 19, 21, 22, 26, 27 and 40.
			// BuildNodes has no builder for those type numbers.
			functions[16] = BuildContainerNode;
			functions[17] = BuildControlNode;
			functions[18] = BuildScreenAlignmentNode;
			functions[20] = BuildSoundModelNode;
			functions[23] = BuildRenderStateNode;
			functions[24] = BuildColorCorrectionNode;
			functions[25] = BuildMaskTextureNode;
			functions[28] = BuildRenderTargetNode;
			functions[29] = BuildBlurNode;
			functions[30] = BuildGlowNode;
			functions[31] = BuildWidgetNode;
			functions[32] = BuildTextureNode;
			functions[33] = BuildButtonNode;
			functions[34] = BuildCheckBoxNode;
			functions[35] = BuildTtfTextEditNode;
			functions[36] = BuildBitmapTextEditNode;
			functions[37] = BuildBoneNode;
			functions[38] = BuildProgressNode;
			functions[39] = BuildLightContentNode;
			functions[41] = BuildLayeredBitmap2TextNode;
			functions[42] = BuildLayeredBitmap3TextNode;
			functions[43] = BuildMultiMaskTextureNode;
			functions[44] = BuildLinearLayoutGroupNode;
			functions[45] = BuildSpriteLayoutElementNode;
			functions[46] = BuildTextLayoutElementNode;
			functions[47] = BuildSizeLayoutElementNode;
			functions[48] = BuildBoundsLayoutElementNode;
			functions[49] = BuildProjectionBoundsNode;
			// Type numbers 50 and 51 reuse the same builders as 29 and 30, so both pairs produce
			// BlurNode and GlowNode instances.
			functions[50] = BuildBlurNode;
			functions[51] = BuildGlowNode;
			functions[52] = BuildMeshNode;
			functions[53] = BuildLayoutGroupNode;
			functions[54] = BuildRasterizerNode;
			functions[55] = BuildSpriteScollBarNode;
			functions[56] = BuildNinePatchScollBarNode;
			functions[57] = BuildTileScollBarNode;
			functions[58] = BuildVertexColorModelNode;
			functions[59] = BuildTextBlockLayoutElementNode;
			functions[60] = BuildLightMapNode;
			functions[61] = BuildLightMapRendererNode;
			functions[62] = BuildTexturedSkinnerNode;

			// Built once by the static field initializer of NodeBuildFunctions and shared by all
			// NodeBuilder instances.
			return functions;
		}

		/// <summary>
		/// Pattern shared by the container builders below: cast the resource to ContainerResource,
		/// construct the node with the child count, then let the container CopyFields link children
		/// and copy properties. The cast throws InvalidCastException if a resource with this type
		/// number is not a ContainerResource.
		/// </summary>
		private static AbstractNode BuildVertexColorModelNode(
			NodeBuilder instance, 
			NodeResource resource, 
			NodeArray array)
		{
			var vcmr = (ContainerResource) resource;
			return CopyFields(instance.reflectInfos, vcmr,
				new VertexColorModelNode(instance.game, vcmr.Children.Length), array);
		}

		private static AbstractNode BuildMultiMaskTextureNode(
			NodeBuilder instance, 
			NodeResource resource, 
			NodeArray array)
		{
			var animation = (ContainerResource) resource;
			return CopyFields(instance.reflectInfos, animation,
				new MultiMaskTextureNode(instance.game, instance.contentManager, animation.Children.Length),
				array);
		}
		
		/// <summary>
		/// Non-container builders use the three-argument CopyFields: only properties are copied,
		/// and the NodeArray argument is ignored.
		/// </summary>
		private static AbstractNode BuildGlowNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new GlowNode(instance.game));
		}

		/// <summary>
		/// The three scroll bar builders construct with the first default bar strategy and a
		/// vertical direction. Properties from the resource are applied after construction.
		/// </summary>
		private static AbstractNode BuildSpriteScollBarNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, 
				new SpriteScrollBarNode(instance.game, 
				BarStrategyCollection.DefaultStrategyCollection[0], 
				Direction.Vertical, instance.contentManager));
		}
		
		private static AbstractNode BuildNinePatchScollBarNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource,
				new NinePatchScrollBarNode(instance.game,
				BarStrategyCollection.DefaultStrategyCollection[0],
				Direction.Vertical, instance.contentManager));
		}

		private static AbstractNode BuildTileScollBarNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource,
				new TileScrollBarNode(instance.game,
				BarStrategyCollection.DefaultStrategyCollection[0],
				Direction.Vertical, instance.contentManager));
		}
		
		private static AbstractNode BuildRasterizerNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			var rasterizerNode = (ContainerResource) resource;
			return CopyFields(instance.reflectInfos, rasterizerNode,
				new RasterizerNode(instance.game, rasterizerNode.Children.Length), array);
		}

		private static AbstractNode BuildBlurNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new BlurNode(instance.game));
		}

		private static AbstractNode BuildLightMapRendererNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new LightMapRendererNode(instance.game));
		}
		
		private static AbstractNode BuildLightMapNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new LightMapNode(instance.game, instance.contentManager));
		}
		
		private static AbstractNode BuildMeshNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new MeshNode(instance.game, instance.contentManager));
		}

		private static AbstractNode BuildTexturedMeshNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new TexturedMeshNode(instance.game, instance.contentManager));
		}
		
		/// <summary>
		/// Skinned nodes do not take children. CopySkinnerFields reads the referenced earlier nodes
		/// only for their TransformModel, which it hands to the skinned mesh renderer as bones.
		/// </summary>
		private static AbstractNode BuildTexturedSkinnerNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			var animation = (ContainerResource)resource;
			var node = new TexturedSkinnerNode(instance.game, instance.contentManager);

			return CopySkinnerFields(instance.reflectInfos, animation, node, array);
		}

		private static AbstractNode BuildSkinnerNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			var skinner = (ContainerResource)resource;
			var node = new SkinnerNode(instance.game, instance.contentManager);

			return CopySkinnerFields(instance.reflectInfos, skinner, node, array);
		}

		/// <summary>
		/// Bone nodes are linked like containers, but through CopyBoneFields because the node is
		/// passed as a BoneNode.
		/// </summary>
		private static AbstractNode BuildBoneNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			var boneResource = (ContainerResource) resource;
			var node = new BoneNode(instance.game, boneResource.Children.Length);

			return CopyBoneFields(instance.reflectInfos, boneResource, node, array);
		}

		private static AbstractNode BuildTtfTextEditNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			var container = (ContainerResource)resource;
			var node = new Scene.V3.Widgets.TtfTextEditNode(instance.game, instance.contentManager,
				container.Children.Length);

			return CopyFields(instance.reflectInfos, container, node, array);
		}

		private static AbstractNode BuildBitmapTextEditNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			var container = (ContainerResource)resource;
			var node = new Scene.V3.Widgets.BitmapTextEditNode(instance.game, instance.contentManager,
				container.Children.Length);

			return CopyFields(instance.reflectInfos, container, node, array);
		}

		private static AbstractNode BuildCheckBoxNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			var container = (ContainerResource)resource;
			var checkBox = new Scene.V3.Widgets.CheckBoxNode(instance.game, container.Children.Length);

			return CopyFields(instance.reflectInfos, container, checkBox, array);
		}

		private static AbstractNode BuildButtonNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			var container = (ContainerResource)resource;
			var button = new Scene.V3.Widgets.ButtonNode(instance.game, container.Children.Length);

			return CopyFields(instance.reflectInfos, container, button, array);
		}

		private static AbstractNode BuildProgressNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			var container = (ContainerResource)resource;
			var progressBar = new Scene.V3.Widgets.ProgressBarNode(instance.game, container.Children.Length);

			return CopyFields(instance.reflectInfos, container, progressBar, array);
		}

		private static AbstractNode BuildMaskTextureNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			var container = (ContainerResource)resource;
			var node = new MaskTextureNode(instance.game, instance.contentManager, container.Children.Length);

			return CopyFields(instance.reflectInfos, container, node, array);
		}

		private static AbstractNode BuildLightContentNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			var container = (ContainerResource)resource;
			var node = new LightContentNode(instance.game, instance.contentManager, container.Children.Length);

			return CopyFields(instance.reflectInfos, container, node, array);
		}
		
		private static AbstractNode BuildColorCorrectionNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			var animation = (ContainerResource)resource;
			return CopyFields(instance.reflectInfos, animation,
				new ColorCorrectionNode(instance.game, animation.Children.Length), array);
		}

		private static AbstractNode BuildWidgetNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			var container = (ContainerResource)resource;
			var node = new Scene.V3.Widgets.WidgetNode(instance.game, container.Children.Length);

			return CopyFields(instance.reflectInfos, container, node, array);
		}

		private static AbstractNode BuildRenderTargetNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			var container = (ContainerResource) resource;
			var node = new RenderTargetNode(instance.game, container.Children.Length);
			
			return CopyFields(instance.reflectInfos, container, node, array);
		}

		private static AbstractNode BuildRenderStateNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			var renderState = (ContainerResource) resource;
			var node = new RenderStatesNode(instance.game, renderState.Children.Length);

			return CopyFields(instance.reflectInfos, renderState, node, array);
		}

		/// <summary>
		/// ControlNode here is the alias declared in the using block, Evtero.Scene.V3.ControlNode.
		/// </summary>
		private static AbstractNode BuildControlNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			var iRespond = (ContainerResource) resource;

			var node = new ControlNode(instance.game, iRespond.Children.Length);

			return CopyFields(instance.reflectInfos, iRespond, node, array);
		}

		/// <summary>
		/// Plain grouping node: it gets its children and properties through the shared container
		/// path and nothing more.
		/// </summary>
		private static AbstractNode BuildContainerNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			var containerNode = (ContainerResource) resource;
			return CopyFields(instance.reflectInfos, containerNode,
				new ContainerNode(instance.game, containerNode.Children.Length), array);
		}

		private static AbstractNode BuildScreenAlignmentNode(
			NodeBuilder instance,
			NodeResource resource,
			NodeArray array)
		{
			var alignmentNode = (ContainerResource) resource;
			return CopyFields(instance.reflectInfos, alignmentNode,
				new ScreenAlignmentNode(instance.game, alignmentNode.Children.Length), array);
		}

		private static AbstractNode BuildParticleNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new ParticleNode(instance.game, instance.contentManager));
		}

		private static AbstractNode BuildVideoSpriteNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new VideoSpriteNode(instance.game, instance.contentManager));
		}

		private static AbstractNode BuildBitmapTextNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new BitmapTextNode(instance.game, instance.contentManager));
		}
		
		private static AbstractNode BuildLayeredBitmap2TextNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new LayeredBitmap2TextNode(instance.game, instance.contentManager));
		}
		
		private static AbstractNode BuildLayeredBitmap3TextNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new LayeredBitmap3TextNode(instance.game, instance.contentManager));
		}
		
		private static AbstractNode BuildTtfTextNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new TtfTextNode(instance.game, instance.contentManager));
		}

		private static AbstractNode BuildTextureRendererNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new TextureRendererNode(instance.game));
		}
		
		private static AbstractNode BuildTextureNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new TextureNode(instance.game, instance.contentManager));
		}

		private static AbstractNode BuildNinePatchNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new NinePatchNode(instance.game, instance.contentManager));
		}

		private static AbstractNode BuildTileNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new TileNode(instance.game, instance.contentManager));
		}

		private static AbstractNode BuildSpriteNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new SpriteNode(instance.game, instance.contentManager));
		}

		private static AbstractNode BuildMultilineBitmapTextNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource,
				new MultilineBitmapTextNode(instance.game, instance.contentManager));
		}

		private static AbstractNode BuildMultilineTtfTextNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource,
				new MultilineTtfTextNode(instance.game, instance.contentManager));
		}

		/// <summary>
		/// Streaming and sound nodes are both created with ComponentLifeMode.Auto before properties
		/// are copied.
		/// </summary>
		private static AbstractNode BuildStreamingNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource,
				new StreamingNode(instance.game, instance.contentManager, ComponentLifeMode.Auto));
		}

		private static AbstractNode BuildSoundNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource,
				new SoundNode(instance.game, instance.contentManager, ComponentLifeMode.Auto));
		}

		private static AbstractNode BuildSoundModelNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new SoundModelNode(instance.game, 0));
		}
		
		/// <summary>
		/// Type number 0 produces a bare AbstractNode with only copied properties.
		/// </summary>
		private static AbstractNode BuildAbstractNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			return CopyFields(instance.reflectInfos, resource, new AbstractNode(instance.game));
		}
		
		/// <summary>
		/// Typed as ContainerNode so the container CopyFields overload is chosen. The layout group
		/// gets entries 2 and 1 of the default strategy collection, in that argument order.
		/// </summary>
		private static AbstractNode BuildLinearLayoutGroupNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			ContainerResource alignmentNode = (ContainerResource)resource;
			ContainerNode node = new Scene.V3.Layout.LinearLayoutGroupNode
				(instance.game,
				StrategyCollection.DefaultStrategyCollection[2],
				StrategyCollection.DefaultStrategyCollection[1],
				alignmentNode.Children.Length);
			return CopyFields(instance.reflectInfos, alignmentNode, node, array);
		}

		private static AbstractNode BuildLayoutGroupNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			ContainerResource alignmentNode = (ContainerResource)resource;
			// Uses the explicitly qualified Evtero.Layouts.Elements.StrategyCollection, entry 0,
			// rather than the StrategyCollection used by the linear layout builder.
			return CopyFields(instance.reflectInfos, alignmentNode,
				new LayoutGroupNode(instance.game, Evtero.Layouts.Elements.StrategyCollection.DefaultStrategyCollection[0], alignmentNode.Children.Length), array);
		}

		/// <summary>
		/// Layout element nodes follow the container pattern. The child count goes to the
		/// constructor before any child is added.
		/// </summary>
		private static AbstractNode BuildSpriteLayoutElementNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			ContainerResource alignmentNode = (ContainerResource)resource;
			return CopyFields(instance.reflectInfos, alignmentNode,
				new SpriteLayoutElementNode(instance.game, alignmentNode.Children.Length), array);
		}

		private static AbstractNode BuildTextLayoutElementNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			ContainerResource alignmentNode = (ContainerResource)resource;
			return CopyFields(instance.reflectInfos, alignmentNode,
				new TextLayoutElementNode(instance.game, alignmentNode.Children.Length), array);
		}

		private static AbstractNode BuildTextBlockLayoutElementNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			ContainerResource alignmentNode = (ContainerResource)resource;
			return CopyFields(instance.reflectInfos, alignmentNode,
				new TextBlockLayoutElementNode(instance.game, alignmentNode.Children.Length), array);
		}

		private static AbstractNode BuildSizeLayoutElementNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			ContainerResource alignmentNode = (ContainerResource)resource;
			return CopyFields(instance.reflectInfos, alignmentNode,
				new SizeLayoutElementNode(instance.game, alignmentNode.Children.Length), array);
		}

		private static AbstractNode BuildBoundsLayoutElementNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			ContainerResource alignmentNode = (ContainerResource)resource;
			return CopyFields(instance.reflectInfos, alignmentNode,
				new BoundsLayoutElementNode(instance.game, alignmentNode.Children.Length), array);
		}

		private static AbstractNode BuildProjectionBoundsNode(NodeBuilder instance, NodeResource resource, NodeArray array)
		{
			ContainerResource alignmentNode = (ContainerResource)resource;
			return CopyFields(instance.reflectInfos, alignmentNode, new ProjectionBoundsNode(instance.game, alignmentNode.Children.Length), array);
		}
		
		// ReSharper restore UnusedParameter

		/// <summary>
		/// A collection of instance method to create nodes. This array will be initialized when application started.
		/// </summary>
		private static readonly Func<NodeBuilder, NodeResource, NodeArray, AbstractNode>[] NodeBuildFunctions = CreateNodeBuildFunctions();
		#endregion
		
		#region Constructors and Destructors

		/// <summary>
		/// Neither argument is checked. They are only stored and passed on to node constructors
		/// later.
		/// </summary>
		public NodeBuilder(Game game, IContentManager manager)
		{
			this.game = game;
			contentManager = manager;
		}

		#endregion

		#region Methods

		/// <summary>
		/// nodeIndices gives the build order and may name the same resource more than once; each
		/// occurrence yields a separate node. Resources must be ordered so that every child comes
		/// before its parent, because children are resolved from slots already filled.
		/// </summary>
		public NodeBuilderResult BuildNodes(NodeReflectInfo[] reflectInfos, UnsafeIntArray nodeIndices,
			NodeResource[] nodeResources)
		{
			// Builders read reflectInfos through the instance they receive. It must therefore be
			// set before the loop, and it stays replaced until the next call.
			this.reflectInfos = reflectInfos;
			var result = new NodeBuilderResult();

			// A null or empty resource list returns a NodeBuilderResult whose Nodes and Root are
			// left at their defaults.
			if (nodeResources != null && nodeResources.Length > 0)
			{
				// The output array has one slot per build index, not one per resource. For
				// example, 4 indices over 3 resources gives 4 nodes.
				var array = new NodeArray {Nodes = new AbstractNode[nodeIndices.Length]};

				// Because building goes forward through the indices, a node at position i can only
				// reference nodes at positions 0 to i-1. Its own slot is still null while its
				// builder runs.
				for (int i = 0; i < nodeIndices.Length; i++)
				{
					// Create node instance.
					NodeResource nodeResource = nodeResources[nodeIndices[i]];

					// CurrentIndex must be set before the builder runs: container builders compute
					// child slots as CurrentIndex minus each child offset.
					array.CurrentIndex = i;
					// The resource's type number picks the builder. A null table slot would throw
					// here instead of building.
					array.Nodes[i] = NodeBuildFunctions[nodeResource.NodeType.Type](this, nodeResource, array);
				}

				// Result.Nodes is the same array the builders filled, including nodes that are
				// also children of others.
				result.Nodes = array.Nodes;
				// The root is taken to be the last node built. With 5 indices, that is Nodes[4],
				// which must reference its descendants by offsets.
				result.Root = array.Nodes[array.Nodes.Length - 1];
			}

			return result;
		}

		/// <summary>
		/// Assigns every stored property value to the node through the property holder that the
		/// type's reflection info lists at that property's index. It returns the same node for
		/// chaining.
		/// </summary>
		private static AbstractNode CopyFields(
			NodeReflectInfo[] reflectInfos,
			NodeResource nodeResource,
			AbstractNode node)
		{
			// Get reflect info.
			NodeTypeResource nodeTypeResource = nodeResource.NodeType;
			// The reflection table is indexed by the same type number as the builder table, so
			// both must agree on numbering.
			var propertyHolders = reflectInfos[nodeTypeResource.Type].PropertyHolder;

			// Copy all fields from NodeResource.
			UnsafeIntArray propertyIndices = nodeResource.PropertiesIndices;
			// Values and indices are parallel: value i goes to the holder at PropertiesIndices[i].
			// The loop runs over the values, so the index array must be at least as long.
			object[] propertyValues = nodeResource.PropertiesValue;
			
			// With no stored values, the node keeps whatever its constructor set.
			for (int i = 0; i < propertyValues.Length; i++)
			{
				// Find property holder.
				IPropertyHolder propertyHolder = propertyHolders[propertyIndices[i]];

				// A null holder skips that value silently. For example, indices [0, 3] where
				// holder 3 is null assign only the first value.
				if (propertyHolder != null)
				{
					// Assign property to node instance.
					propertyHolder.SetObject(node, propertyValues[i]);
				}
			}

			// The node is returned unchanged in identity, so builders can return the CopyFields
			// result directly.
			return node;
		}

		/// <summary>
		/// Container overload: resolves children from earlier slots, adds them to the node, then
		/// copies the node's own properties.
		/// </summary>
		private static AbstractNode CopyFields(
			NodeReflectInfo[] reflectInfos,
			ContainerResource nodeResource,
			ContainerNode node,
			NodeArray array)
		{
			// Create instance and copy all children index.
			UnsafeIntArray childrenIndices = nodeResource.Children;
			// Children are added in the order the resource lists them. Zero children leaves the
			// node empty.
			for (int j = 0; j < childrenIndices.Length; j++)
			{
				// Each child index is an offset back from the current slot. For example, with
				// CurrentIndex 7 and offsets [3, 1], the children are Nodes[4] and Nodes[6]. An
				// offset of 0 would refer to the unfinished current slot.
				node.AddChild(array.Nodes[array.CurrentIndex - childrenIndices[j]]);
			}

			// Copy all fields from NodeResource.
			CopyFields(reflectInfos, nodeResource, node);

			return node;

		}

		/// <summary>
		/// Same steps as the container overload, but the node parameter is typed BoneNode.
		/// </summary>
		private static AbstractNode CopyBoneFields(
			NodeReflectInfo[] reflectInfos,
			ContainerResource nodeResource,
			BoneNode node,
			NodeArray array)
		{
			// Create instance and copy all children index.
			UnsafeIntArray childrenIndices = nodeResource.Children;
			// Children resolve by the same backward offsets as the container overload and are
			// added before properties are set.
			for (int j = 0; j < childrenIndices.Length; j++)
			{
				node.AddChild(array.Nodes[array.CurrentIndex - childrenIndices[j]]);
			}

			// Copy all fields from NodeResource.
			CopyFields(reflectInfos, nodeResource, node);

			return node;

		}

		/// <summary>
		/// Creates nodes from NodeResources with skinners: create all bone model of the skinner.
		/// </summary>
		private static AbstractNode CopySkinnerFields(
			NodeReflectInfo[] reflectInfos,
			ContainerResource nodeResource,
			SkinnedMeshRendererNode node,
			NodeArray array)
		{
			// Create instance and copy all children index (bone model).
			UnsafeIntArray childrenIndices = nodeResource.Children;
			// One bone entry per child offset. The bone order matches the order of the child list
			// in the resource.
			var boneModels = new TransformModel[childrenIndices.Length];

			// An empty child list produces an empty bone array, not null.
			for (int j = 0; j < childrenIndices.Length; j++)
			{
				// Only the referenced node's TransformModel is kept. The node itself is not
				// attached as a child, so it stays wherever else it is linked. For example,
				// CurrentIndex 10 with offset 2 takes Nodes[8].TransformModel.
				boneModels[j] = array.Nodes[array.CurrentIndex - childrenIndices[j]].TransformModel;
			}

			// Bones are assigned before the properties are copied, so any property setter that
			// runs afterwards sees the bone models already in place.
			node.SkinnedMeshRenderer.BoneModels = boneModels;

			// Copy all fields from NodeResource.
			CopyFields(reflectInfos, nodeResource, node);

			// Returned as AbstractNode so the method fits the builder delegate signature.
			return node;
		}
		#endregion
	}
}
