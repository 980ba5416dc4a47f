/*
 * Builds a live scene graph from a SceneV3Resource and returns its root node. Each section of the
 * resource is an index array pointing into a shared pool of records. Built objects are numbered by
 * their position in that index array, and later bindings refer to them by that number. BuildScene
 * first caches per-type reflection info, then builds nodes, actions, states, rules, transitions
 * and GPU states. It then binds states, effects, transforms and layouts onto nodes, wires actions,
 * texture outputs and state-machine hooks, and registers signal translators last. The reflection
 * cache is an instance field that later steps read, and it persists between BuildScene calls.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Evtero.Dev;
using Evtero.Actions.Interval;
using Evtero.Actions;
using Evtero.Fsm;
using Evtero.Graphics;
using Evtero.Graphics.States;
using Evtero.Resource;
using Evtero.Resource.Package;
using Evtero.Resource.Scene.V3;
using Evtero.Rules;
using Evtero.Scene;
using Evtero.Scene.Outputs;
using Evtero.Scene.V3;
using Evtero.Scene.V3.Layout;
using Evtero.Scene.V3.Outputs;
using Evtero.Scene.V3.Widgets;
using Evtero.Scene.Builders.V3;
using Evtero.Utils;
using EventListener = Evtero.Events.IEventListener;
using Evtero.Content;
using Evtero.Components;
using Evtero.Layouts;
using State = Evtero.Fsm.BaseState;

namespace Evtero.Scene.V3.Builders.V3
{
    /// <summary>
    /// Holds the static lookup tables that map node type codes to property and method maps, plus
    /// one instance of each sub-builder created from the game and content manager.
    /// </summary>
    public sealed class SceneBuilder
    {
        /// <summary>
        /// Signal parameter type codes, used as slots in TranslatorFunc. The table has
        /// SIGNAL_TYPECOUNT slots, but only the bool, int and string codes are filled.
        /// </summary>
        private const int SIGNAL_TYPECOUNT = 13;
        private const int SIGNAL_BOOL = 0;
        private const int SIGNAL_INT = 1;
        private const int SIGNAL_STRING = 7;

        /// <summary>
        /// Node type codes, used directly as indexes into PropertyMaps, MethodMaps and
        /// _reflectInfos. Every array indexed by a type code has NODE_TYPECOUNT slots, so a code
        /// must be below 63. Gaps in the numbering leave null slots.
        /// </summary>
        private const int NODE_TYPECOUNT = 63;
        private const int NODE_ABSTRACT = 0;
        private const int NODE_SOUND_PLAYER = 1;
        private const int NODE_STREAMING_SOUND_PLAYER = 2;
        private const int NODE_MESH = 3;
        private const int NODE_SKIN = 4;
        private const int NODE_SPRITE = 5;
        private const int NODE_TILE = 6;
        private const int NODE_NINE_PATCH = 7;
        private const int NODE_TEXTURE = 8;
        private const int NODE_ANIMATED_SPRITE = 9;
        private const int NODE_TEXT_BITMAP_LAYERED = 10;
        private const int NODE_TEXT_TRUETYPEFONT_LAYERED = 11;
        private const int NODE_TEXT_BITMAP = 12;
        private const int NODE_TEXT_TRUETYPEFONT = 13;
        private const int NODE_PARTICLE = 14;
        private const int NODE_OBSTACLE = 16;
        private const int NODE_LIGHT = 17;
        private const int NODE_SCREEN_ALIGNMENT = 18;
        private const int NODE_SHADOW = 23;
        private const int NODE_COLOR_CORRECTION = 24;
        private const int NODE_MASKMODEL = 25;
        private const int NODE_RENDERER = 28;
        private const int NODE_BLUR = 29;
        private const int NODE_GLOW = 30;
        private const int NODE_WIDGET_COMMON = 31;
        private const int NODE_MASK = 32;
        private const int NODE_WIDGET_SIMPLEBUTTON = 33;
        private const int NODE_WIDGET_RADIOBUTTON = 34;
        private const int NODE_EDITTEXT_TRUETYPEFONT = 35;
        private const int NODE_EDITTEXT_BITMAP = 36;
        private const int NODE_OUTPUT = 37;
        private const int NODE_WIDGET_PROGRESS_BAR = 38;
        private const int NODE_LIGHT_MODEL = 39;
        private const int NODE_LAYERED_TEXT = 41;
        private const int NODE_LAYERED_TEXT2 = 42;
        private const int NODE_MULTIMASKTEXTURE = 43;
        private const int NODE_CONTAINER_LAYOUT_LINEAR = 44;
        private const int NODE_ELEMENT_LAYOUT_SPRITE = 45;
        private const int NODE_ELEMENT_LAYOUT_TEXTDRAWABLE = 46;
        private const int NODE_ELEMENT_LAYOUT_FILLER = 47;
        private const int NODE_ELEMENT_LAYOUT_PADDING = 48;
        private const int NODE_BLUR2 = 50;
        private const int NODE_GLOW2 = 51;
        private const int NODE_MESH2 = 52;
        private const int NODE_CONTAINER_LAYOUT = 53;
        private const int NODE_RASTERIZER = 54;
        private const int NODE_WIDGET_VERTICAL_SCROLL_SPRITE = 55;
        private const int NODE_WIDGET_VERTICAL_SCROLL_SPRITECONTENT = 56;
        private const int NODE_WIDGET_VERTICAL_SCROLL_TILE = 57;
        private const int NODE_VERTEX_COLOR_MODEL = 58;
        private const int NODE_ELEMENT_LAYOUT_TEXT = 59;
        private const int NODE_LIGHTMAP = 60;
        private const int NODE_LIGHTMAP_RENDERER = 61;
        private const int NODE_SKINNED_TEXTURED_MESH = 62;

        /// <summary>
        /// Action type codes, matched against ActionResource.ActionType in
        /// CollectActionDescriptions.
        /// </summary>
        private const int ACTION_SET_COLOR_NOW = 0;
        private const int ACTION_SET_FLOAT_NOW = 1;
        private const int ACTION_SET_FLOAT_4SECS_FROM_TWO = 2;
        private const int ACTION_COLOR_4SECS_FROM_TWO = 3;
        private const int ACTION_VECTOR_4SECS_FROM_TWO = 4;
        private const int ACTION_REPEAT = 7;
        private const int ACTION_CONTINUOUS_METHOD = 8;

        /// <summary>
        /// Output kind codes stored in TextureOutputResource.OutputTypes. CreateTextureOutput
        /// switches on them to pick the output wrapper and the node type to cast to.
        /// </summary>
        private const int OUTPUT_RENDERER = 0;
        private const int OUTPUT_MASKMODEL = 1;
        private const int OUTPUT_BLUR = 2;
        private const int OUTPUT_GLOW = 3;
        private const int OUTPUT_MESH = 4;
        private const int OUTPUT_SKINNER = 5;
        private const int OUTPUT_LIGHTMAPRENDERER = 6;

        /// <summary>
        /// Signal registration delegates indexed by the first parameter type code. TranslateSignals
        /// uses them when a signal carries parameters.
        /// </summary>
        private static readonly Action<object, string, EventListener[]>[] TranslatorFunc = GetTranslatorsFunc();

        /// <summary>
        /// Fills only the bool, int and string slots with the generic
        /// SignalEventTranslator.Register for that type. The other ten slots stay null.
        /// </summary>
        private static Action<object, string, EventListener[]>[] GetTranslatorsFunc()
        {
            var funcs = new Action<object, string, EventListener[]>[SIGNAL_TYPECOUNT];

            funcs[SIGNAL_BOOL]    = SignalEventTranslator.Register<bool>;
            funcs[SIGNAL_INT]     = SignalEventTranslator.Register<int>;
            funcs[SIGNAL_STRING]  = SignalEventTranslator.Register<string>;

            return funcs;
        }

        /// <summary>
        /// Builds the property-map table indexed by node type code. Several codes share one map:
        /// LIGHT, OBSTACLE, SHADOW and OUTPUT reuse the AbstractNode map, the two button codes
        /// share AbstractButtonNode, GLOW/GLOW2 and BLUR/BLUR2 share a map, and MASK reuses the
        /// TextureNode map. Unassigned codes stay null, and ConstructReflectInfoCache logs them
        /// when a type with properties uses one.
        /// </summary>
        private static PropertyMap[] GetPropertyMaps()
        {
            var maps = new PropertyMap[NODE_TYPECOUNT];

            maps[NODE_ABSTRACT] = AbstractNode.PropertyMap;

            maps[NODE_SOUND_PLAYER] = SoundNode.PropertyMap;
            maps[NODE_STREAMING_SOUND_PLAYER] = StreamingNode.PropertyMap;

            maps[NODE_TEXT_BITMAP] = MultilineBitmapTextNode.PropertyMap;
            maps[NODE_TEXT_TRUETYPEFONT] = MultilineTtfTextNode.PropertyMap;

            maps[NODE_SPRITE] = SpriteNode.PropertyMap;
            maps[NODE_TILE] = TileNode.PropertyMap;
            maps[NODE_NINE_PATCH] = NinePatchNode.PropertyMap;
            maps[NODE_ANIMATED_SPRITE] = VideoSpriteNode.PropertyMap;
            maps[NODE_PARTICLE] = ParticleNode.PropertyMap;
            maps[NODE_SCREEN_ALIGNMENT] = ScreenAlignmentNode.PropertyMap;

            // These types expose only the base node properties.
            maps[NODE_LIGHT] = AbstractNode.PropertyMap;
            maps[NODE_OBSTACLE] = AbstractNode.PropertyMap;

            maps[NODE_SHADOW] = AbstractNode.PropertyMap;
            maps[NODE_COLOR_CORRECTION] = ColorCorrectionNode.PropertyMap;

            maps[NODE_TEXTURE] = TextureNode.PropertyMap;
            maps[NODE_TEXT_BITMAP_LAYERED] = BitmapTextNode.PropertyMap;
            maps[NODE_TEXT_TRUETYPEFONT_LAYERED] = TtfTextNode.PropertyMap;

            maps[NODE_RENDERER] = RenderTargetNode.PropertyMap;
            maps[NODE_MASKMODEL] = MaskTextureNode.PropertyMap;

            maps[NODE_WIDGET_COMMON] = WidgetNode.PropertyMap;
            maps[NODE_WIDGET_SIMPLEBUTTON] = AbstractButtonNode.PropertyMap;
            maps[NODE_WIDGET_RADIOBUTTON] = AbstractButtonNode.PropertyMap;
            maps[NODE_EDITTEXT_TRUETYPEFONT] = TtfTextEditNode.PropertyMap;
            maps[NODE_EDITTEXT_BITMAP] = BitmapTextEditNode.PropertyMap;

            maps[NODE_MESH] = TexturedMeshNode.PropertyMap;
            maps[NODE_SKIN] = SkinnerNode.PropertyMap;
            maps[NODE_SKINNED_TEXTURED_MESH] = TexturedSkinnerNode.PropertyMap;
            maps[NODE_OUTPUT] = AbstractNode.PropertyMap;

            maps[NODE_WIDGET_PROGRESS_BAR] = ProgressBarNode.PropertyMap;
            
            // The second-generation glow and blur codes resolve properties through the same maps
            // as the first.
            maps[NODE_GLOW] = GlowNode.PropertyMap;
            maps[NODE_GLOW2] = GlowNode.PropertyMap;
            maps[NODE_BLUR] = BlurNode.PropertyMap;
            maps[NODE_BLUR2] = BlurNode.PropertyMap;
            
            maps[NODE_MASK] = TextureNode.PropertyMap;
            maps[NODE_LIGHT_MODEL] = LightContentNode.PropertyMap;

            maps[NODE_LAYERED_TEXT] = LayeredBitmap2TextNode.PropertyMap;
            maps[NODE_LAYERED_TEXT2] = LayeredBitmap3TextNode.PropertyMap;

            maps[NODE_CONTAINER_LAYOUT_LINEAR] = LinearLayoutGroupNode.PropertyMap;
            maps[NODE_CONTAINER_LAYOUT] = LayoutGroupNode.PropertyMap;
            maps[NODE_ELEMENT_LAYOUT_SPRITE] = LayoutElementNode<SpriteLayoutElement>.PropertyMap;
            maps[NODE_ELEMENT_LAYOUT_TEXTDRAWABLE] = LayoutElementNode<TextLayoutElement>.PropertyMap;
            maps[NODE_ELEMENT_LAYOUT_TEXT] = TextBlockLayoutElementNode.PropertyMap;
            maps[NODE_ELEMENT_LAYOUT_FILLER] = SizeLayoutElementNode.PropertyMap;
            maps[NODE_ELEMENT_LAYOUT_PADDING] = BoundsLayoutElementNode.PropertyMap;

            maps[NODE_MESH2] = MeshNode.PropertyMap;
            maps[NODE_RASTERIZER] = RasterizerNode.PropertyMap;

            maps[NODE_WIDGET_VERTICAL_SCROLL_SPRITE] = SpriteScrollBarNode.PropertyMap;
            maps[NODE_WIDGET_VERTICAL_SCROLL_SPRITECONTENT] = SpriteContentScrollBarNode.PropertyMap;
            maps[NODE_WIDGET_VERTICAL_SCROLL_TILE] = TileScrollBarNode.PropertyMap;


            maps[NODE_MULTIMASKTEXTURE] = MultiMaskTextureNode.PropertyMap;
            maps[NODE_VERTEX_COLOR_MODEL] = VertexColorModelNode.PropertyMap;
            maps[NODE_LIGHTMAP_RENDERER] = LightMapRendererNode.PropertyMap;
            maps[NODE_LIGHTMAP] = LightMapNode.PropertyMap;

            return maps;
        }

        /// <summary>
        /// Builds the method-map table. Only eleven codes get a map; every other slot is null. A
        /// node type resource that lists methods for such a code gets a logged miss and null method
        /// holders.
        /// </summary>
        private static MethodMap[] GetMethodMaps()
        {
            var maps = new MethodMap[NODE_TYPECOUNT];

            maps[NODE_SOUND_PLAYER] = SoundPlayerNode.MethodMap;
            maps[NODE_STREAMING_SOUND_PLAYER] = SoundPlayerNode.MethodMap;

            maps[NODE_PARTICLE] = ParticleRendererNode.MethodMap;

            maps[NODE_LIGHT] = ControlNode.MethodMap;

            maps[NODE_WIDGET_COMMON] = ControlNode.MethodMap;
            maps[NODE_WIDGET_SIMPLEBUTTON] = ControlNode.MethodMap;
            maps[NODE_WIDGET_RADIOBUTTON] = ControlNode.MethodMap;
            maps[NODE_EDITTEXT_TRUETYPEFONT] = ControlNode.MethodMap;
            maps[NODE_EDITTEXT_BITMAP] = ControlNode.MethodMap;

            maps[NODE_RENDERER] = RenderTargetNode.MethodMap;

            maps[NODE_OBSTACLE] = AbstractNode.MethodMap;
            maps[NODE_SHADOW] = AbstractNode.MethodMap;

            return maps;
        }

        /// <summary>
        /// Sub-builders are created once per SceneBuilder and reused on every BuildScene call.
        /// </summary>
        private readonly Game _game;
        private readonly NodeBuilder _nodeBuilder;
        private readonly EffectBuilder _effectBuilder;
        private readonly ActionBuilder _actionBuilder;
        private readonly StateBuilder _stateBuilder;
        private readonly RuleBuilder _ruleBuilder;
        
        /// <summary>
        /// Per-type property and method holders, indexed by node type code and sized to
        /// NODE_TYPECOUNT. ConstructReflectInfoCache writes it; NodeBuilder and ConnectActions read
        /// it. Entries from an earlier BuildScene call stay until the same type code is written
        /// again.
        /// </summary>
        private readonly NodeReflectInfo[] _reflectInfos = new NodeReflectInfo[63];

        /// <summary>
        /// Shared by all instances. Built once, when the class is first initialized.
        /// </summary>
        private static readonly PropertyMap[] PropertyMaps = GetPropertyMaps();
        private static readonly MethodMap[] MethodMaps = GetMethodMaps();

        /// <summary>
        /// Effects are built through the game's render-support effect factory. Only NodeBuilder
        /// receives the content manager.
        /// </summary>
        public SceneBuilder(Game game, IContentManager manager)
        {
            this._game = game;
            this._nodeBuilder = new NodeBuilder(game, manager);
            this._effectBuilder = new EffectBuilder(game.RenderSupport.EffectFactory);
            this._actionBuilder = new ActionBuilder();
            this._stateBuilder = new StateBuilder();
            this._ruleBuilder = new RuleBuilder();
        }

        /// <summary>
        /// Typed wrapper over BuildScene. A root of the wrong type throws InvalidCastException at
        /// the cast.
        /// </summary>
        public T BuildScene<T>(SceneV3Resource sceneV3Resource) where T : AbstractNode
        {
            return (T) BuildScene(sceneV3Resource);
        }

        /// <summary>
        /// The order of steps matters. Reflection info must exist before nodes are built and
        /// actions connected. States and rules must exist before transitions. Transitions must
        /// exist before their actions are hooked. Every node must exist before any binding indexes
        /// into the node array.
        /// </summary>
        public AbstractNode BuildScene(SceneV3Resource sceneV3Resource)
        {
            // Must run first, because BuildNodes and ConnectActions both look up holders in
            // _reflectInfos by node type code.
            this.ConstructReflectInfoCache(sceneV3Resource.NodeTypes);

            // Built nodes are numbered by their position in NodesIndices. Every NodeIndex used in
            // later bindings refers to that position.
            var nodeBuildResult = _nodeBuilder.BuildNodes(_reflectInfos, sceneV3Resource.NodesIndices, sceneV3Resource.Nodes);
            var actionBuilderResult = _actionBuilder.BuildActions(sceneV3Resource.ActionIndices, sceneV3Resource.Actions);
            var stateBuilderResult = _stateBuilder.BuildStates(sceneV3Resource.StatesIndices, sceneV3Resource.States);
            var ruleBuilderResult = _ruleBuilder.BuildRules(sceneV3Resource.RulesIndices, sceneV3Resource.Rules);
            // Transitions are built here, not by a sub-builder, because each one needs both a
            // built state pair and a built rule.
            AbstractTransition[] transitions = this.BuildTransitions(
                stateBuilderResult.States,
                ruleBuilderResult.Rules,
                sceneV3Resource.TransitionIndices,
                sceneV3Resource.Transitions
                );

            // Each GPU state array is indexed by position in its own index array, which is the
            // StateIndex the bindings below use.
            BlendState[] blendStates = this.BuildBlendStates(sceneV3Resource.BlendIndices, sceneV3Resource.BlendDescriptions);
            SamplerState[] samplerStates = this.BuildSamplerStates(sceneV3Resource.SamplerIndices, sceneV3Resource.SamplerDescriptions);
            RasterizerContext[] rasterizerContexts = this.BuildRasterizerContexts(sceneV3Resource.RasterizerIndices, sceneV3Resource.RasterizerContextDescriptions);
            StencilState[] stencilStates = this.BuildStencilStates(sceneV3Resource.StencilIndices, sceneV3Resource.StencilDescriptions);
            ProjectionState[] projectionStates = this.BuildProjectionStates(sceneV3Resource.ProjectionIndices, sceneV3Resource.ProjectionDescriptions);

            // Each binding casts its target node to the interface or node type it expects. A
            // binding that points at a node of another type throws InvalidCastException.
            this.BindBlendStates(nodeBuildResult.Nodes, blendStates, sceneV3Resource.BlendBindingIndices, sceneV3Resource.BlendStateBindingResources);
            this.BindSamplerStates(nodeBuildResult.Nodes, samplerStates, sceneV3Resource.SamplerBindingIndices, sceneV3Resource.SamplerStateBindingResources);
            this.BindRasterizerContexts(nodeBuildResult.Nodes, rasterizerContexts, sceneV3Resource.RasterizerBindingIndices, sceneV3Resource.RasterizerStateBindingResources);
            this.BindStencilStates(nodeBuildResult.Nodes, stencilStates, sceneV3Resource.StencilBindingIndices, sceneV3Resource.StencilStateBindingResources);
            this.BindProjectionStates(nodeBuildResult.Nodes, projectionStates, sceneV3Resource.ProjectionBindingIndices, sceneV3Resource.ProjectionStateBindingResources);
            this.BindEffects(nodeBuildResult.Nodes, sceneV3Resource.EffectIndices, sceneV3Resource.EffectResources);
            this.BindParentModel(nodeBuildResult.Nodes, sceneV3Resource.ParentModelBindingIndices, sceneV3Resource.ParentModelBindingResources);
            this.BindLightNode(nodeBuildResult.Nodes, sceneV3Resource.LightNodeBindingIndices, sceneV3Resource.LightNodeBindingResources);
            this.BindStates(nodeBuildResult.Nodes, stateBuilderResult.States, sceneV3Resource.StateBindingsIndices, sceneV3Resource.StateBindings);
            this.BindActions(nodeBuildResult.Nodes, actionBuilderResult.Actions, sceneV3Resource.Strings, sceneV3Resource.ActionBindingIndices, sceneV3Resource.ActionBindings);
            this.BindLayoutContentToLayoutElement(nodeBuildResult.Nodes, sceneV3Resource.LayoutContentBindingIndices, sceneV3Resource.LayoutContentBindingResources);
            this.BindLayoutElementsToLayoutGroup(nodeBuildResult.Nodes, sceneV3Resource.LayoutElementBindingIndices, sceneV3Resource.LayoutElementBindingResources);
            this.BindTransformsToLightMapNode(nodeBuildResult.Nodes, sceneV3Resource.LightMapNodeBindingIndices, sceneV3Resource.LightMapNodeBindingResources);

            // Actions are connected only after all bindings, so a connector sees nodes whose
            // states, effects and transforms are already set.
            this.ConnectActions(sceneV3Resource, nodeBuildResult.Nodes, actionBuilderResult);
            this.ConnectOutputs(nodeBuildResult.Nodes, sceneV3Resource.OutputsIndices, sceneV3Resource.Outputs);
            this.ConnectOnEnter(stateBuilderResult.States, actionBuilderResult.Actions, sceneV3Resource.OnEnterConnectionIndices, sceneV3Resource.OnEnterConnections);
            this.ConnectOnTransition(transitions, actionBuilderResult.Actions, sceneV3Resource.OnTransitionConnectionIndices, sceneV3Resource.OnTransitionConnections);

            // Signals are translated twice: once with nodes as sources and once with states as
            // sources. Both passes target the same state and rule arrays.
            this.TranslateSignals(nodeBuildResult.Nodes, stateBuilderResult.States, ruleBuilderResult.Rules, sceneV3Resource.NodeSignalTranslatorIndices, sceneV3Resource.NodeSignalTranslators);
            this.TranslateSignals(stateBuilderResult.States, stateBuilderResult.States, ruleBuilderResult.Rules, sceneV3Resource.StateSignalTranslatorIndices, sceneV3Resource.StateSignalTranslators);

            // NodeBuilder decides which node is the root. Everything above only wires the nodes
            // reachable through the node array.
            return nodeBuildResult.Root;
        }

        /// <summary>
        /// Marked Conditional("PROFILE"), so the compiler drops calls to it unless PROFILE is
        /// defined. It walks the same connection list as ConnectActions and reads the member type
        /// name of each connected property or method.
        /// </summary>
        [Conditional("PROFILE")]
        private void CollectActionDescriptions(SceneV3Resource sceneV2Resource, AbstractNode[] nodes, ActionBuilderResult actionBuilderResult)
        {
            // Each connection cell carries a node number, an action number and a member index into
            // the node type's property or method list.
            var connectIndices = sceneV2Resource.ConnectionIndices;
            for (int i = 0; i < connectIndices.Length; i++)
            {
                int celli = connectIndices[i];
                var cell = sceneV2Resource.Connections[celli];
                // nodes is indexed by built node number, while the resource node is found by
                // mapping that number through NodesIndices, as in ConnectActions.
                var node = nodes[cell.NodeIndex];
                var currentNodeResource = sceneV2Resource.Nodes[sceneV2Resource.NodesIndices[cell.NodeIndex]];
                var action = actionBuilderResult.Actions[cell.ActionIndex];
                var currentActionResource = sceneV2Resource.Actions[sceneV2Resource.ActionIndices[cell.ActionIndex]];
                // Dispatch is on the resource's action type code, not on the runtime type of the
                // built action.
                var typeI = currentActionResource.ActionType;
                switch (typeI)
                {
                    case ACTION_COLOR_4SECS_FROM_TWO:
                        break;
                    case ACTION_VECTOR_4SECS_FROM_TWO:
                        break;
                    case ACTION_SET_COLOR_NOW:
                    case ACTION_SET_FLOAT_NOW:
                        {
                            string typeName = currentNodeResource.NodeType.PropertyTypes[cell.MemberIndex].Name;
                            break;
                        }
                    case ACTION_SET_FLOAT_4SECS_FROM_TWO:
                        {
                            string typeName = currentNodeResource.NodeType.PropertyTypes[cell.MemberIndex].Name;

                            // The tween's start and end values are read by reflection on public
                            // fields named StartValue and EndValue. An action type without those
                            // fields makes fStart or fEnd null.
                            var fStart = action.GetType().GetRuntimeField("StartValue");
                            var fEnd = action.GetType().GetRuntimeField("EndValue");

                            string msg = string.Format("{0}.{1}={2}  -->  {3}", node.Id ?? "[]", typeName, fStart.GetValue(action), fEnd.GetValue(action));
                            break;
                        }
                    case ACTION_REPEAT:
                        {
                            var interval = (RepeatInterval)action;
                            break;
                        }
                    case ACTION_CONTINUOUS_METHOD:
                        {
                            string typeName = currentNodeResource.NodeType.MethodTypes[cell.MemberIndex].Name;
                            string paramString = string.Join(", ", ((MethodActionResource)currentActionResource).Parameters);


                            break;
                        }
                    // Any action type code without a case here, such as 5 or 6, throws, which
                    // stops the whole walk.
                    default:
                        throw new NotSupportedException(string.Format("Action type {0} is not supported", currentActionResource.ActionType));
                }
            }
        }
        /// <summary>
        /// Creates one NodeReflectInfo per node type resource, with holder arrays the same length
        /// as its property and method lists. Each position j is resolved by name from the type's
        /// map. A name the map lacks, or a type without a map, is logged and leaves a null holder
        /// in place instead of throwing. For example, a SPRITE type resource listing three
        /// properties gets three lookups in SpriteNode.PropertyMap.
        /// </summary>
        private void ConstructReflectInfoCache(NodeTypeResource[] nodeTypeResources)
        {
            for (int i = 0; i < nodeTypeResources.Length; ++i)
            {
                var typeResource = nodeTypeResources[i];
                var pRes = typeResource.PropertyTypes;
                var mRes = typeResource.MethodTypes;

                // The arrays are allocated even when empty, so readers can always index by member
                // position without a null check on the array.
                var reflectInfo = new NodeReflectInfo
                {
                    MethodHolder = new IMethodHolder[mRes.Length],
                    PropertyHolder = new IPropertyHolder[pRes.Length]
                };

                // The map lookup is skipped when a type has no properties, so types without a
                // property map (such as code 15) log nothing.
                if (pRes.Length != 0)
                {
                    var propMap = PropertyMaps[typeResource.Type];
                    if (propMap != null)
                    {
                        for (int j = 0; j < pRes.Length; ++j)
                        {
                            var prop = propMap.GetPropertyHolder(pRes[j].Name);
                            reflectInfo.PropertyHolder[j] = prop;
                            // The null holder stays in the array, so the member index still lines
                            // up with later connection cells.
                            if (prop == null)
                            {
                                Log.WriteLine("Property {0} not found for {1}", pRes[j].Name, typeResource.Type);
                            }
                        }
                    }
                    else
                    {
                        Log.WriteLine("PropertyMap not found for {0}", typeResource.Type);
                    }
                }

                if (mRes.Length != 0)
                {
                    var methodMap = MethodMaps[typeResource.Type];
                    if (methodMap != null)
                    {
                        for (int j = 0; j < mRes.Length; ++j)
                        {
                            var met = methodMap.GetMethodHolder(mRes[j].Name);
                            reflectInfo.MethodHolder[j] = met;
                            if (met == null)
                            {
                                Log.WriteLine("Method {0} not found for {1}", mRes[j].Name, typeResource.Type);
                            }
                        }
                    }
                    else
                    {
                        Log.WriteLine("MethodMap not found for {0}", typeResource.Type);
                    }
                }
                
                // Keyed by type code, so two node type resources with the same code overwrite each
                // other, and the last one wins.
                _reflectInfos[typeResource.Type] = reflectInfo;
            }
        }
        /// <summary>
        /// Registers, for each selected translator resource, a signal on one source object that
        /// forwards to a set of target states and primes target rules. T lets the same code take
        /// nodes or states as sources; each source is boxed to object before use.
        /// </summary>
        private void TranslateSignals<T>(T[] sources, AbstractState[] states, AbstractRule[] rules, UnsafeIntArray signalIndices, SignalEventTranslatorResource[] resources)
        {
            for (int i = 0; i < signalIndices.Length; ++i)
            {
                var resource = resources[signalIndices[i]];
                // SourceIndex is a position in the sources array passed in, so it means a node
                // number in the first call and a state number in the second.
                object source = sources[resource.SourceIndex];

                // Each target rule must be a SignalRule. It is told which object and signal name
                // to watch, independent of the listener registration below.
                UnsafeIntArray targetRulesIndices = resource.TargetRules;
                for (int j = 0; j < targetRulesIndices.Length; j++)
                {
                    ((SignalRule)rules[targetRulesIndices[j]]).SetContext(source, resource.SignalName);
                } 

                // Target states become the listener array; each is cast to BaseState to be used as
                // an event listener.
                UnsafeIntArray targetStatesIndices = resource.TargetStates;
                var listeners = new EventListener[targetStatesIndices.Length];
                for (int j = 0; j < targetStatesIndices.Length; ++j)
                {
                    listeners[j] = (State)states[targetStatesIndices[j]];
                }

                // With no parameter types, the non-generic Register is used. Otherwise only the
                // first type code picks the generic overload, so its slot in TranslatorFunc must
                // be one of the three filled ones.
                UnsafeIntArray types = resource.ParameterTypes;
                if (types.Length == 0)
                {
                    SignalEventTranslator.Register(source, resource.SignalName, listeners);
                }
                else
                {
                    TranslatorFunc[types[0]](source, resource.SignalName, listeners);
                }                
            }
        }
        /// <summary>
        /// Makes each bound node's parent transform the transform model of another node, linking
        /// their transforms without changing the node tree.
        /// </summary>
        private void BindParentModel(AbstractNode[] nodes, UnsafeIntArray bindIndices, UnsafeParentModelBindingArray resources)
        {
            for (int i = 0; i < bindIndices.Length; ++i)
            {
                var binding = resources[bindIndices[i]];
                nodes[binding.NodeIndex].ParentTransformModel = nodes[binding.ParentModelNodeIndex].TransformModel;
            }
        }
        /// <summary>
        /// Gives each LightModelNode the transform model of another node as its light transform.
        /// The target must be a LightModelNode, or the cast throws.
        /// </summary>
        private void BindLightNode(AbstractNode[] nodes, UnsafeIntArray bindIndices, UnsafeLightModelBindingArray resources)
        {
            for (int i = 0; i < bindIndices.Length; ++i)
            {
                var binding = resources[bindIndices[i]];
                ((LightModelNode)nodes[binding.LightModelNodeIndex]).LightTransform = nodes[binding.LightTransformNodeIndex].TransformModel;
            }
        }
        /// <summary>
        /// Attaches a built state as the state machine of a ControlNode. StateIndex is a position
        /// in the built state array.
        /// </summary>
        private void BindStates(AbstractNode[] nodes, AbstractState[] states, UnsafeIntArray bindIndices, UnsafeStateBindingArray resources)
        {
            for (int i = 0; i < bindIndices.Length; ++i)
            {
                var binding = resources[bindIndices[i]];
                ((ControlNode)nodes[binding.NodeIndex]).StateMachine = (State)states[binding.StateIndex];
            }
        }
        /// <summary>
        /// Registers actions on ControlNodes under a name. NameIndex picks the name from the
        /// resource's string table, and ActionIndex picks the built action.
        /// </summary>
        private void BindActions(
            AbstractNode[] nodes, 
            AbstractIntervalAction[] actions, 
            string[] strings, 
            UnsafeIntArray bindIndices, 
            UnsafeActionBindingArray resources)
        {
            for (int i = 0; i < bindIndices.Length; ++i)
            {
                var binding = resources[bindIndices[i]];
                ((ControlNode)nodes[binding.NodeIndex]).Actions.Add(strings[binding.NameIndex], actions[binding.ActionIndex]);
            }
        }
        /// <summary>
        /// Sets each state's enter action. A later connection for the same state replaces the
        /// earlier one.
        /// </summary>
        private void ConnectOnEnter(AbstractState[] states, AbstractIntervalAction[] actions, UnsafeIntArray connectIndices,  UnsafeOnEnterConnectionArray resources)
        {
            for (int i = 0; i < connectIndices.Length; ++i)
            {
                var connection = resources[connectIndices[i]];
                states[connection.StateIndex].EnterAction = actions[connection.ActionIndex];
            }
        }
        /// <summary>
        /// Sets the action that runs on a transition. TransitionIndex is a position in the array
        /// BuildTransitions returned, which follows TransitionIndices order.
        /// </summary>
        private void ConnectOnTransition(AbstractTransition[] transitions, AbstractIntervalAction[] actions, UnsafeIntArray connectIndices, UnsafeOnTransitionConnectionArray resources)
        {
            for (int i = 0; i < connectIndices.Length; ++i)
            {
                var connection = resources[connectIndices[i]];
                transitions[connection.TransitionIndex].Action = actions[connection.ActionIndex];
            }
        }
        /// <summary>
        /// For each transition record, builds a RuleTransition to the target state, guarded by the
        /// record's rule, and adds it to the source state. The returned array is in index-array
        /// order so ConnectOnTransition can address it by position.
        /// </summary>
        private AbstractTransition[] BuildTransitions(AbstractState[] states, AbstractRule[] rules, UnsafeIntArray transitionIndices, UnsafeTransitionArray resources)
        {
            AbstractTransition[] transitions = new AbstractTransition[transitionIndices.Length];
            for (int i = 0; i < transitionIndices.Length; ++i)
            {
                var res = resources[transitionIndices[i]];
                AbstractRule rule = rules[res.RuleIndex];
                AbstractState src = states[res.SourceStateIndex];
                AbstractState dst = states[res.TargetStateIndex];
                // Transitions may only join states with the same parent state; a transition across
                // hierarchy levels is rejected.
                if (src.ParentState == dst.ParentState)
                {
                    RuleTransition trans = new RuleTransition(dst){Rule =  rule};
                    transitions[i] = trans;
                    ((State)src).AddTransition(trans);
                }
                else
                {
                    // Throwing here aborts BuildScene after nodes and states were built, leaving
                    // nothing returned.
                    throw new ArgumentException("source and target state parent not equal");
                }
            }
            return transitions;
        }

        /// <summary>
        /// Hands each connection cell to the connector that ActionBuilder produced for that action.
        /// The connector binds the action to one member of the node, resolved through the node
        /// type's cached holders and the cell's MemberIndex.
        /// </summary>
        private void ConnectActions(SceneV3Resource sceneV3Resource, AbstractNode[] nodes, ActionBuilderResult action)
        {
            var acind = sceneV3Resource.ConnectionIndices;
            var acconn = sceneV3Resource.Connections;
            var acnodeind = sceneV3Resource.NodesIndices;
            var acnodes = sceneV3Resource.Nodes;

            for (int i = 0; i < acind.Length; ++i)
            {
                // The index array picks which cells of the shared connection pool belong to this
                // scene.
                var cell = acconn[acind[i]];

                // The max values act as "unset" markers. These checks run only in debug builds;
                // release builds pass such cells straight to the connector.
                Debug.Assert(cell.NodeIndex != UInt16.MaxValue);
                Debug.Assert(cell.ActionIndex != UInt16.MaxValue);
                Debug.Assert(cell.MemberIndex != Byte.MaxValue);
                Debug.Assert(cell.PropertyType != Byte.MaxValue);

                // Connectors and actions share numbering, so the same ActionIndex picks both.
                IConnector connector = action.Connectors[cell.ActionIndex];
                NodeResource resource = acnodes[acnodeind[cell.NodeIndex]];
                NodeReflectInfo reflectInfo = _reflectInfos[resource.NodeType.Type];
                connector.Connect(action.Actions[cell.ActionIndex], nodes[cell.NodeIndex], reflectInfo, cell.MemberIndex);
            }
        }

        /// <summary>
        /// Routes texture data from a renderer node to one or more consumers. Each output resource
        /// names a source node that holds a texture source, plus a list of target nodes with their
        /// output kinds. Whenever the source raises TextureReady, the new texture is pushed to the
        /// output.
        /// </summary>
        private void ConnectOutputs(AbstractNode[] nodes, UnsafeIntArray outputsIndices, TextureOutputResource[] outputResources)
        {
            for (int i = 0; i < outputsIndices.Length; i++)
            {
                var outputResource = outputResources[outputsIndices[i]];
                // The node at TargetRendererNodeIndex must implement ITextureSourceHolder; it is
                // the producer, not a consumer.
                ITextureSourceHolder ts = (ITextureSourceHolder)nodes[outputResource.TargetRendererNodeIndex];
                
                IOutput<Texture2D> o;
                // With two or more kinds, the outputs are wrapped in an OutputGroup so one SetData
                // reaches all of them. With exactly one, it is used directly. The else branch
                // reads position zero, so OutputTypes needs at least one entry.
                if (outputResource.OutputTypes.Length > 1)
                {
                    IOutput<Texture2D>[] outputs = new IOutput<Texture2D>[outputResource.OutputTypes.Length];
                    for (int j = 0; j < outputResource.OutputTypes.Length; j++)
                    {
                        outputs[j] = CreateTextureOutput(nodes, outputResource, j);
                    }
                    o = new OutputGroup<Texture2D>(outputs);
                }
                else
                {
                    o = CreateTextureOutput(nodes, outputResource, 0);
                }

                // o is declared inside the loop body, so each handler captures its own output
                // rather than the last one built.
                ts.TextureSource.TextureReady += (t) => o.SetData(t);
            }
        }
        /// <summary>
        /// Wraps one target node in the output class for its kind. The node is cast to the type
        /// that kind expects, so a mismatch throws InvalidCastException. An unmatched kind code
        /// leaves output null.
        /// </summary>
        private static IOutput<Texture2D> CreateTextureOutput(AbstractNode[] nodes, TextureOutputResource resource, int outputIndex)
        {
            IOutput<Texture2D> output = null;
            int type = resource.OutputTypes[outputIndex];
            AbstractNode node = nodes[resource.OutputNodeIndices[outputIndex]];
            switch (type)
            {
                case OUTPUT_RENDERER:
                    output = new TextureRendererNodeOutput((TextureRendererNode)node);
                    break;
                case OUTPUT_MASKMODEL:
                    output = new MaskModelNodeOutput((MaskModelNode)node);
                    break;
                case OUTPUT_BLUR:
                    output = new BlurOutput((BlurNode)node);
                    break;
                case OUTPUT_GLOW:
                    output = new GlowOutput((GlowNode)node);
                    break;
                case OUTPUT_MESH:
                    output = new MeshOutput((MeshRendererNode)node);
                    break;
                case OUTPUT_SKINNER:
                    output = new SkinnedMeshOutput((SkinnedMeshRendererNode)node);
                    break;
                case OUTPUT_LIGHTMAPRENDERER:
                    output = new LightMapOutput((LightMapRendererNode)node);
                    break;
            }
            return output;
        }

        /// <summary>
        /// Blend states come from the render-support manager by description. Position i in the
        /// result corresponds to descriptions[blendIndices[i]]; for example, blendIndices [4, 1]
        /// give states[0] from description 4 and states[1] from description 1.
        /// </summary>
        public BlendState[] BuildBlendStates(UnsafeIntArray blendIndices, BlendDescription[] descriptions)
        {
            BlendState[] states = new BlendState[blendIndices.Length];
            for (int i = 0; i < blendIndices.Length; i++)
            {
                states[i] = _game.RenderSupport.BlendStatesManager.GetResource(descriptions[blendIndices[i]]);
            }
            return states;
        }

        public SamplerState[] BuildSamplerStates(UnsafeIntArray samplerIndices, SamplerDescription[] descriptions)
        {
            SamplerState[] states = new SamplerState[samplerIndices.Length];
            for (int i = 0; i < samplerIndices.Length; i++)
            {
                states[i] = _game.RenderSupport.SamplerStatesManager.GetResource(descriptions[samplerIndices[i]]);
            }
            return states;
        }

        public RasterizerContext[] BuildRasterizerContexts(UnsafeIntArray rasterizerIndices, RasterizerContextDescription[] descriptions)
        {
            RasterizerContext[] contexts = new RasterizerContext[rasterizerIndices.Length];
            for (int i = 0; i < rasterizerIndices.Length; i++)
            {
                contexts[i] = _game.RenderSupport.RasterizerContextBuilder.Build(descriptions[rasterizerIndices[i]]);
            }
            return contexts;
        }

        public StencilState[] BuildStencilStates(UnsafeIntArray stencilIndices, StencilDescription[] descriptions)
        {
            StencilState[] states = new StencilState[stencilIndices.Length];
            for (int i = 0; i < stencilIndices.Length; i++)
            {
                states[i] = _game.RenderSupport.StencilStatesManager.GetResource(descriptions[stencilIndices[i]]);
            }
            return states;
        }

        /// <summary>
        /// Unlike the other GPU states, projection states are created directly on the graphics
        /// device from each description rather than fetched from a render-support manager.
        /// </summary>
        public ProjectionState[] BuildProjectionStates(UnsafeIntArray projectionIndices, ProjectionDescription[] descriptions)
        {
            ProjectionState[] states = new ProjectionState[projectionIndices.Length];
            for (int i = 0; i < projectionIndices.Length; i++)
            {
                states[i] = _game.GraphicsDevice.CreateState<ProjectionState>(descriptions[projectionIndices[i]]);
            }
            return states;
        }

        /// <summary>
        /// Sets the blend state of each bound node. StateIndex is a position in the array
        /// BuildBlendStates returned, not in the description pool. The same pattern holds for the
        /// sampler, rasterizer, stencil and projection bindings below.
        /// </summary>
        public void BindBlendStates(AbstractNode[] nodes, BlendState[] states, UnsafeIntArray blendBindingIndices, UnsafeGpuStateBindingArray resources)
        {
            for (int i = 0; i < blendBindingIndices.Length; i++)
            {
                var binding = resources[blendBindingIndices[i]];
                ((RenderStatesNode)nodes[binding.NodeIndex]).BlendState = states[binding.StateIndex];              
            }
        }

        public void BindSamplerStates(AbstractNode[] nodes, SamplerState[] states, UnsafeIntArray samplerBindingIndices, UnsafeGpuStateBindingArray resources)
        {
            for (int i = 0; i < samplerBindingIndices.Length; i++)
            {
                var binding = resources[samplerBindingIndices[i]];
                ((RenderStatesNode)nodes[binding.NodeIndex]).SamplerState = states[binding.StateIndex];
            }
        }

        public void BindRasterizerContexts(AbstractNode[] nodes, RasterizerContext[] contexts, UnsafeIntArray rasterizerBindingIndices, UnsafeGpuStateBindingArray resources)
        {
            for (int i = 0; i < rasterizerBindingIndices.Length; i++)
            {
                var binding = resources[rasterizerBindingIndices[i]];
                ((RenderStatesNode)nodes[binding.NodeIndex]).RasterizerContext = contexts[binding.StateIndex];
            }
        }

        public void BindStencilStates(AbstractNode[] nodes, StencilState[] states, UnsafeIntArray stencilBindingIndices, UnsafeGpuStateBindingArray resources)
        {
            for (int i = 0; i < stencilBindingIndices.Length; i++)
            {
                var binding = resources[stencilBindingIndices[i]];
                ((RenderStatesNode)nodes[binding.NodeIndex]).StencilState = states[binding.StateIndex];
            }
        }

        public void BindProjectionStates(AbstractNode[] nodes, ProjectionState[] states, UnsafeIntArray projectionBindingIndices, UnsafeGpuStateBindingArray resources)
        {
            for (int i = 0; i < projectionBindingIndices.Length; i++)
            {
                var binding = resources[projectionBindingIndices[i]];
                ((RenderStatesNode)nodes[binding.NodeIndex]).ProjectionState = states[binding.StateIndex];
            }
        }

        /// <summary>
        /// Builds a fresh effect for each record from its effect list and assigns it to the
        /// record's node. The node must be a RenderStatesNode.
        /// </summary>
        public void BindEffects(AbstractNode[] nodes, UnsafeIntArray effectIndices, EffectResource[] resources)
        {
            for (int i = 0; i < effectIndices.Length; i++)
            {
                var resource = resources[effectIndices[i]];
                ((RenderStatesNode)nodes[resource.NodeIndex]).Effect = _effectBuilder.BuildEffect(resource.Effects);

            }
        }

        /// <summary>
        /// Adds a node's layout element to a layout group. The group node must derive from
        /// AbstractLayoutGroupNode and the element node must implement ILayoutElementHolder.
        /// BuildScene runs this after content is attached to elements.
        /// </summary>
        public void BindLayoutElementsToLayoutGroup(AbstractNode[] nodes, UnsafeIntArray layoutElementBindingIndices, UnsafeLayoutElementBindingArray resources)
        {
            for (int i = 0; i < layoutElementBindingIndices.Length; i++)
            {
                var resource = resources[layoutElementBindingIndices[i]];
                AbstractLayoutGroupNode group = (AbstractLayoutGroupNode)nodes[resource.LayoutGroupNodeIndex];
                ILayoutElementHolder element = (ILayoutElementHolder)nodes[resource.LayoutElementNodeIndex];
                group.AbstractLayoutGroup.AddElement(element.LayoutElementInterface);
            }
        }

        /// <summary>
        /// Gives each layout element node its content node. The element node must implement
        /// ILayoutElementContentHolder; the content can be any node.
        /// </summary>
        public void BindLayoutContentToLayoutElement(AbstractNode[] nodes, UnsafeIntArray layoutContentBindingIndices, UnsafeLayoutContentBindingArray resources)
        {
            for (int i = 0; i < layoutContentBindingIndices.Length; i++)
            {
                var resource = resources[layoutContentBindingIndices[i]];
                ILayoutElementContentHolder element = (ILayoutElementContentHolder)nodes[resource.LayoutElementNodeIndex];
                element.SetContent(nodes[resource.LayoutContentNodeIndex]);
            }
        }

        /// <summary>
        /// Gives each light-map renderer two transforms taken from other nodes: one for the light,
        /// and one used for light-map rendering. Both come from the TransformModel of the
        /// referenced nodes.
        /// </summary>
        public void BindTransformsToLightMapNode(AbstractNode[] nodes, UnsafeIntArray lightMapBindingIndices, UnsafeLightMapBindingArray resources)
        {
            for (int i = 0; i < lightMapBindingIndices.Length; i++)
            {
                var resource = resources[lightMapBindingIndices[i]];
                var lightMapNode = (LightMapRendererNode)nodes[resource.LightMapNodeIndex];
                lightMapNode.LightMapRenderer.LightTransform = nodes[resource.LightTransformNodeIndex].TransformModel;
                lightMapNode.LightMapRenderer.LightMapRenderTransform = nodes[resource.LightMapRenderTransformNodeIndex].TransformModel;
            }
        }
    }
}
