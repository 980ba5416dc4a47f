/*
 * Turns a loaded SceneV2Resource into a live tree of SceneObject nodes and returns its root.
 * BuildScene first fills a per-node-type cache of property and method holders from static name
 * maps and hands it to NodeBuilder. It then builds actions, states, rules, transitions and GPU
 * states, and wires them together: GPU states, effects, state machines, named actions, layout
 * links, action targets, texture outputs, enter and transition actions, and finally signal
 * translators. Every resource list is read through an index array, and each built array is ordered
 * by position in that index array, so later bindings name built objects by that position rather
 * than by resource slot.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Evtero.Actions.Interval;
using Evtero.Components;
using Evtero.Content;
using Evtero.Dev;
using Evtero.Events;
using Evtero.Fsm;
using Evtero.Graphics;
using Evtero.Graphics.States;
using Evtero.Layouts;
using Evtero.Resource.Package;
using Evtero.Resource.Scene.V3;
using Evtero.Rules;
using Evtero.Scene.Builders.V3;
using Evtero.Scene.Outputs;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Builders.V3;
using Evtero.Scene.V2.Layout;
using SpriteLayoutElement = Evtero.Scene.V2.Layout.SpriteLayoutElement;
using TextLayoutElement = Evtero.Scene.V2.Layout.TextLayoutElement;
using Evtero.Scene.V2.Outputs;
using Evtero.Scene.V2.Widgets;
using Evtero.Utils;

namespace Evtero.Scene.V2.Builders.V3
{
    /// <summary>
    /// Owns one sub-builder per kind of scene content plus the reflection cache; the cache is
    /// instance state, so every BuildScene call on the same instance reads and writes the same
    /// _reflectInfos array.
    /// </summary>
    public sealed class SceneBuilder
    {
        /// <summary>
        /// Signal registration delegates indexed by a PropertyTypes code; TranslateSignals picks
        /// one by the first parameter type of a signal. Static fields initialise in textual order
        /// when the type is first used.
        /// </summary>
        private static readonly Action<object, string, IEventListener[]>[] TranslatorFunc = GetTranslatorsFunc();

        /// <summary>
        /// Static per-node-type property maps, indexed by NodeTypes code; slots for types not
        /// assigned in GetPropertyMaps stay null.
        /// </summary>
        private static readonly PropertyMap[] PropertyMaps = GetPropertyMaps();

        /// <summary>
        /// Static per-node-type method maps, indexed by NodeTypes code; most slots stay null
        /// because GetMethodMaps fills only a few types.
        /// </summary>
        private static readonly MethodMap[] MethodMaps = GetMethodMaps();

        private readonly Game _game;

        private readonly NodeBuilder _nodeBuilder;

        private readonly EffectBuilder _effectBuilder;

        private readonly ActionBuilder _actionBuilder;

        private readonly StateBuilder _stateBuilder;

        private readonly RuleBuilder _ruleBuilder;

        /// <summary>
        /// Reflection cache indexed by NodeTypes code. Each entry holds holder arrays aligned with
        /// the property and method lists of that node type in the resource, so a member position in
        /// the resource selects the matching holder. ConstructReflectInfoCache overwrites only the
        /// types listed in the current resource; entries for other types keep whatever an earlier
        /// BuildScene call left there.
        /// </summary>
        private readonly NodeReflectInfo[] _reflectInfos = new NodeReflectInfo[(int) NodeTypes.TypeMaximum];

        public SceneBuilder(Game game, IContentManager manager)
        {
            _game = game;
            _nodeBuilder = new NodeBuilder(game, manager);
            // Effects are produced from the render support's effect factory, so BindEffects
            // depends on the game's render support being set up when this builder is created.
            _effectBuilder = new EffectBuilder(game.RenderSupport.EffectFactory);
            _actionBuilder = new ActionBuilder();
            _stateBuilder = new StateBuilder();
            _ruleBuilder = new RuleBuilder();
        }

        /// <summary>
        /// Typed wrapper over BuildScene; the cast throws InvalidCastException if the built root is
        /// not a T.
        /// </summary>
        public T BuildScene<T>(SceneV2Resource sceneV2Resource) where T : SceneObject
        {
            return (T)BuildScene(sceneV2Resource);
        }

        /// <summary>
        /// The order of the steps below matters: the reflection cache must exist before nodes are
        /// built and before ConnectActions reads it; transitions need states and rules; every Bind
        /// and Connect step needs the built nodes, states, actions or transitions;
        /// ConnectOnTransition needs the array BuildTransitions returned. Layout content is
        /// attached to elements before elements are added to their groups, and node signals are
        /// translated before state signals.
        /// </summary>
        public SceneObject BuildScene(SceneV2Resource sceneV2Resource)
        {
            // Must run first: NodeBuilder receives _reflectInfos in the next call and
            // ConnectActions reads it later.
            ConstructReflectInfoCache(sceneV2Resource.NodeTypes);

            var nodeBuilderResult = _nodeBuilder.BuildNodes(
                _reflectInfos,
                sceneV2Resource.NodesIndices,
                sceneV2Resource.Nodes);

            var actionBuilderResult = _actionBuilder.BuildActions(
                sceneV2Resource.ActionIndices,
                sceneV2Resource.Actions);

            var stateBuilderResult = _stateBuilder.BuildStates(
                sceneV2Resource.StatesIndices,
                sceneV2Resource.States);

            var ruleBuilderResult = _ruleBuilder.BuildRules(
                sceneV2Resource.RulesIndices,
                sceneV2Resource.Rules);

            // Besides returning the transitions, this also registers each one on its source state,
            // so the state machine graph is complete once it returns.
            var transitions = BuildTransitions(
                stateBuilderResult.States,
                ruleBuilderResult.Rules,
                sceneV2Resource.TransitionIndices,
                sceneV2Resource.Transitions);

            // blends
            var blends = BuildBlendStates(
                sceneV2Resource.BlendIndices,
                sceneV2Resource.BlendDescriptions);

            // samplers
            var samplers = BuildSamplerStates(
                sceneV2Resource.SamplerIndices,
                sceneV2Resource.SamplerDescriptions);

            // rasterizers
            var rasterizers = BuildRasterizerContexts(
                sceneV2Resource.RasterizerIndices,
                sceneV2Resource.RasterizerContextDescriptions);

            // stencils
            var stencils = BuildStencilStates(
                sceneV2Resource.StencilIndices,
                sceneV2Resource.StencilDescriptions);

            // projections
            var projections = BuildProjectionStates(
                sceneV2Resource.ProjectionIndices,
                sceneV2Resource.ProjectionDescriptions);

            // Each Bind step reads a binding list through its own index array; a binding's
            // StateIndex is a position in the array built above, not a slot in the description
            // list.
            BindBlendStates(
                nodeBuilderResult.Nodes,
                blends,
                sceneV2Resource.BlendBindingIndices,
                sceneV2Resource.BlendStateBindingResources);

            BindSamplerStates(
                nodeBuilderResult.Nodes,
                samplers,
                sceneV2Resource.SamplerBindingIndices,
                sceneV2Resource.SamplerStateBindingResources);

            BindRasterizerContexts(
                nodeBuilderResult.Nodes,
                rasterizers,
                sceneV2Resource.RasterizerBindingIndices,
                sceneV2Resource.RasterizerStateBindingResources);

            BindStencilStates(
                nodeBuilderResult.Nodes,
                stencils,
                sceneV2Resource.StencilBindingIndices,
                sceneV2Resource.StencilStateBindingResources);

            BindProjectionStates(
                nodeBuilderResult.Nodes,
                projections,
                sceneV2Resource.ProjectionBindingIndices,
                sceneV2Resource.ProjectionStateBindingResources);

            BindEffects(
                nodeBuilderResult.Nodes,
                sceneV2Resource.EffectIndices,
                sceneV2Resource.EffectResources);

            BindStates(
               nodeBuilderResult.Nodes,
               stateBuilderResult.States,
               sceneV2Resource.StateBindingsIndices,
               sceneV2Resource.StateBindings);

            // Actions are registered on nodes under names looked up in the shared string table by
            // each binding's NameIndex.
            BindActions(
               nodeBuilderResult.Nodes,
               actionBuilderResult.Actions,
               sceneV2Resource.Strings,
               sceneV2Resource.ActionBindingIndices,
               sceneV2Resource.ActionBindings);

            BindLayoutContentToLayoutElement(
                nodeBuilderResult.Nodes,
                sceneV2Resource.LayoutContentBindingIndices,
                sceneV2Resource.LayoutContentBindingResources);

            BindLayoutElementsToLayoutGroup(
                nodeBuilderResult.Nodes,
                sceneV2Resource.LayoutElementBindingIndices,
                sceneV2Resource.LayoutElementBindingResources);

            // Points each action at its target node member, using the reflection cache filled at
            // the start of this method.
            ConnectActions(
                sceneV2Resource,
                nodeBuilderResult.Nodes,
                actionBuilderResult);

            ConnectOutputs(
                nodeBuilderResult.Nodes,
                sceneV2Resource.OutputsIndices,
                sceneV2Resource.Outputs);

            ConnectOnEnter(
                stateBuilderResult.States,
                actionBuilderResult.Actions,
                sceneV2Resource.OnEnterConnectionIndices,
                sceneV2Resource.OnEnterConnections);

            ConnectOnTransition(
                transitions,
                actionBuilderResult.Actions,
                sceneV2Resource.OnTransitionConnectionIndices,
                sceneV2Resource.OnTransitionConnections);

            // Node signals first, with nodes as signal sources; the next call uses states as
            // sources. Both resolve target rules and states against the same built arrays.
            TranslateSignals(
                nodeBuilderResult.Nodes,
                stateBuilderResult.States,
                ruleBuilderResult.Rules,
                sceneV2Resource.NodeSignalTranslatorIndices,
                sceneV2Resource.NodeSignalTranslators);

            TranslateSignals(
                stateBuilderResult.States,
                stateBuilderResult.States,
                ruleBuilderResult.Rules,
                sceneV2Resource.StateSignalTranslatorIndices,
                sceneV2Resource.StateSignalTranslators);

            // The root comes from NodeBuilder; all wiring above has been applied to the nodes
            // array that shares its objects.
            return nodeBuilderResult.Root;
        }

        /// <summary>
        /// Compiled only when the PROFILE symbol is defined; otherwise calls to it are removed. It
        /// walks the same connection list as ConnectActions and derives a readable description for
        /// each action kind; any action type not listed in the switch throws NotSupportedException.
        /// </summary>
        [Conditional("PROFILE")]
        private void CollectActionDescriptions(
            SceneV2Resource sceneV2Resource,
            SceneObject[] nodes,
            ActionBuilderResult actionBuilderResult)
        {
            for (var i = 0; i < sceneV2Resource.ConnectionIndices.Length; i++)
            {
                var connIndex = sceneV2Resource.ConnectionIndices[i];
                var conn = sceneV2Resource.Connections[connIndex];

                var node = nodes[conn.NodeIndex];
                // Node and action resources are reached through their index arrays, because
                // conn.NodeIndex and conn.ActionIndex are positions in the built arrays, not
                // resource slots.
                var nodeRes = sceneV2Resource.Nodes[sceneV2Resource.NodesIndices[conn.NodeIndex]];
                var action = actionBuilderResult.Actions[conn.ActionIndex];
                var actionRes = sceneV2Resource.Actions[sceneV2Resource.ActionIndices[conn.ActionIndex]];

                switch (actionRes.ActionType)
                {
                    case TypeActions.ActionTween:
                    case TypeActions.ActionTweenBy:
                    {
                        // For tweens MemberIndex is a position in the node type's property list,
                        // the same position used by the holder arrays in the reflection cache.
                        var property = nodeRes.NodeType.PropertyTypes[conn.MemberIndex].Name;
                        break;
                    }
                    case TypeActions.ActionTweenStart:
                    {
                        var property = nodeRes.NodeType.PropertyTypes[conn.MemberIndex].Name;
                        // StartValue and EndValue are read by reflection because the concrete
                        // action type is only known at runtime; GetRuntimeField returns null when
                        // no such field exists.
                        var startValueField = action.GetType().GetRuntimeField("StartValue");
                        var endValueField = action.GetType().GetRuntimeField("EndValue");
                        // A node without an Id prints as "[]". For example, Id "logo", property
                        // "Alpha", start 0 and end 1 give "logo.Alpha=0  -->  1".
                        var lineDesc = string.Format("{0}.{1}={2}  -->  {3}", node.Id ?? "[]", property, startValueField.GetValue(action), endValueField.GetValue(action));
                        break;
                    }
                    case TypeActions.ActionMethod:
                    {
                        // For method actions MemberIndex is a position in the node type's method
                        // list instead of its property list.
                        var method = nodeRes.NodeType.MethodTypes[conn.MemberIndex].Name;
                        var paramString = string.Join(", ", ((MethodActionResource)actionRes).Parameters);
                        break;
                    }
                    case TypeActions.ActionTweenEnd:
                    case TypeActions.ActionTweenStop:
                    {
                        break;
                    }
                    case TypeActions.ActionRepeat:
                    {
                        var repeatInterval = (RepeatInterval)action;
                        break;
                    }
                    default:
                    {
                        throw new NotSupportedException(string.Format("Action type {0} is not supported", actionRes.ActionType));
                    }
                }
            }
        }

        /// <summary>
        /// Builds one NodeReflectInfo per node type in the resource, resolving each property and
        /// method by name through the static maps. A name the map does not know leaves a null
        /// holder at that position and writes a log line; a type with no map leaves all its holders
        /// null and logs once for that member kind. A type with no properties or no methods skips
        /// that lookup and logs nothing.
        /// </summary>
        private void ConstructReflectInfoCache(NodeTypeResource[] nodeTypeResources)
        {
            for (var i = 0; i < nodeTypeResources.Length; i++)
            {
                var nodeTypeResource = nodeTypeResources[i];
                var propertyTypes = nodeTypeResource.PropertyTypes;
                var methodTypes = nodeTypeResource.MethodTypes;

                // Holder arrays are sized to the resource's member counts so holder j lines up
                // with member j; this alignment is what ConnectActions relies on when it passes
                // conn.MemberIndex.
                var reflectInfo = new NodeReflectInfo
                {
                    MethodHolder = new IMethodHolder[methodTypes.Length],
                    PropertyHolder = new IPropertyHolder[propertyTypes.Length]
                };

                if (propertyTypes.Length != 0)
                {
                    // nodeTypeResource.Type indexes a TypeMaximum-sized array, so a type code at
                    // or above TypeMaximum throws IndexOutOfRangeException here.
                    var propertyHolders = PropertyMaps[nodeTypeResource.Type];
                    if (propertyHolders != null)
                    {
                        for (var j = 0; j < propertyTypes.Length; j++)
                        {
                            var propertyHolder = propertyHolders.GetPropertyHolder(propertyTypes[j].Name);
                            reflectInfo.PropertyHolder[j] = propertyHolder;
                            if (propertyHolder == null)
                            {
                                Log.WriteLine("Property {0} not found for {1}", propertyTypes[j].Name, (NodeTypes)nodeTypeResource.Type);
                            }
                        }
                    }
                    else
                    {
                        Log.WriteLine("PropertyMap not found for {0}", (NodeTypes)nodeTypeResource.Type);
                    }
                }

                if (methodTypes.Length != 0)
                {
                    var methodHolders = MethodMaps[nodeTypeResource.Type];
                    if (methodHolders != null)
                    {
                        for (var j = 0; j < methodTypes.Length; j++)
                        {
                            var methodHolder = methodHolders.GetMethodHolder(methodTypes[j].Name);
                            reflectInfo.MethodHolder[j] = methodHolder;
                            if (methodHolder == null)
                            {
                                Log.WriteLine("Method {0} not found for {1}", methodTypes[j].Name, (NodeTypes)nodeTypeResource.Type);
                            }
                        }
                    }
                    else
                    {
                        Log.WriteLine("MethodMap not found for {0}", (NodeTypes)nodeTypeResource.Type);
                    }
                }

                // Stored by type code, so two entries in the resource with the same type code
                // leave only the later one in the cache.
                _reflectInfos[nodeTypeResource.Type] = reflectInfo;
            }
        }

        /// <summary>
        /// Hooks signals raised by sources (nodes or states, hence the generic T) to rules and
        /// states. Each translator resource names one source, one signal, the rules to configure
        /// and the states to notify. Rules get the source and signal name through SetContext;
        /// states are passed as listeners when the signal is registered. The source is boxed to
        /// object so one registration path serves both source kinds.
        /// </summary>
        private void TranslateSignals<T>(
            T[] sources,
            AbstractState[] states,
            AbstractRule[] rules,
            UnsafeIntArray signalIndices,
            SignalEventTranslatorResource[] resources)
        {
            for (var i = 0; i < signalIndices.Length; i++)
            {
                var signalRes = resources[signalIndices[i]];
                object source = sources[signalRes.SourceIndex];
                var targetRules = signalRes.TargetRules;
                var targetStates = signalRes.TargetStates;
                for (var j = 0; j < targetRules.Length; j++)
                {
                    // Every target rule must be a SignalRule and every target state a BaseState;
                    // any other concrete type throws InvalidCastException during the cast.
                    var rule = (SignalRule)rules[targetRules[j]];
                    rule.SetContext(source, signalRes.SignalName);
                }

                // A fresh listener array is made per signal, so each registration owns its own
                // list.
                var targetListeners = new IEventListener[targetStates.Length];
                for (var j = 0; j < targetStates.Length; j++)
                {
                    targetListeners[j] = (BaseState)states[targetStates[j]];
                }

                var parameterTypes = signalRes.ParameterTypes;
                // Signals without parameters use the non-generic Register; otherwise the first
                // parameter type code picks the typed Register from TranslatorFunc. Only the first
                // parameter type is consulted. Example: ParameterTypes [TypeInt] calls
                // Register<int>.
                if (parameterTypes.Length == 0)
                {
                    SignalEventTranslator.Register(
                        source,
                        signalRes.SignalName,
                        targetListeners);
                }
                else
                {
                    TranslatorFunc[parameterTypes[0]](
                        source,
                        signalRes.SignalName,
                        targetListeners);
                }
            }
        }

        /// <summary>
        /// Gives nodes their state machine; if two bindings name the same node, the later binding
        /// in index order wins.
        /// </summary>
        private void BindStates(
            SceneObject[] nodes,
            AbstractState[] states,
            UnsafeIntArray bindIndices,
            UnsafeStateBindingArray resources)
        {
            for (var i = 0; i < bindIndices.Length; i++)
            {
                var bindRes = resources[bindIndices[i]];
                var node = nodes[bindRes.NodeIndex];
                var state = (BaseState)states[bindRes.StateIndex];
                node.StateMachine = state;
            }
        }

        /// <summary>
        /// Adds each bound action to its node's Actions collection under a name taken from the
        /// string table, so one action can be reachable from several nodes or names.
        /// </summary>
        private void BindActions(
            SceneObject[] nodes,
            AbstractIntervalAction[] actions,
            String[] strings,
            UnsafeIntArray bindIndices,
            UnsafeActionBindingArray resources)
        {
            for (var i = 0; i < bindIndices.Length; i++)
            {
                var bindRes = resources[bindIndices[i]];
                var node = nodes[bindRes.NodeIndex];
                var action = actions[bindRes.ActionIndex];
                node.Actions.Add(strings[bindRes.NameIndex], action);
            }
        }

        /// <summary>
        /// Sets the action run on entering a state; several connections to one state leave only the
        /// last one assigned.
        /// </summary>
        private void ConnectOnEnter(
            AbstractState[] states,
            AbstractIntervalAction[] actions,
            UnsafeIntArray connectIndices,
            UnsafeOnEnterConnectionArray resources)
        {
            for (var i = 0; i < connectIndices.Length; i++)
            {
                var connRes = resources[connectIndices[i]];
                var state = states[connRes.StateIndex];
                var action = actions[connRes.ActionIndex];
                state.EnterAction = action;
            }
        }

        /// <summary>
        /// Sets the action on a transition; TransitionIndex is a position in the array
        /// BuildTransitions returned, which follows the order of transitionIndices.
        /// </summary>
        private void ConnectOnTransition(
            AbstractTransition[] transitions,
            AbstractIntervalAction[] actions,
            UnsafeIntArray connectIndices,
            UnsafeOnTransitionConnectionArray resources)
        {
            for (var i = 0; i < connectIndices.Length; i++)
            {
                var connRes = resources[connectIndices[i]];
                var transition = transitions[connRes.TransitionIndex];
                var action = actions[connRes.ActionIndex];
                transition.Action = action;
            }
        }

        /// <summary>
        /// Creates one RuleTransition per entry, in index-array order, and adds it to its source
        /// state. Source and target must share the same parent state (two top-level states both
        /// with a null parent also pass); otherwise an ArgumentException stops the whole scene
        /// build.
        /// </summary>
        private AbstractTransition[] BuildTransitions(
            AbstractState[] states,
            AbstractRule[] rules,
            UnsafeIntArray transitionIndices,
            UnsafeTransitionArray resources)
        {
            var transitions = new AbstractTransition[transitionIndices.Length];
            for (var i = 0; i < transitionIndices.Length; i++)
            {
                var transRes = resources[transitionIndices[i]];
                var rule = rules[transRes.RuleIndex];
                var sourceState = states[transRes.SourceStateIndex];
                var targetState = states[transRes.TargetStateIndex];
                // The casts to object force a reference comparison, so any equality operator
                // defined on the state types is bypassed.
                if ((object)sourceState.ParentState == (object)targetState.ParentState)
                {
                    var transition = new RuleTransition(targetState)
                    {
                        Rule = rule
                    };
                    transitions[i] = transition;

                    ((BaseState)sourceState).AddTransition(transition);
                }
                else
                {
                    throw new ArgumentException("source and target state parent not equal");
                }
            }
            return transitions;
        }

        /// <summary>
        /// For each connection, the action's connector links the built action to the built node
        /// member. The reflection info is chosen by the node's type code from its resource, and
        /// MemberIndex selects the holder inside it.
        /// </summary>
        private void ConnectActions(
            SceneV2Resource sceneV2Resource,
            SceneObject[] nodes,
            ActionBuilderResult action)
        {
            var conIndices = sceneV2Resource.ConnectionIndices;
            var connections = sceneV2Resource.Connections;
            var nodesIndices = sceneV2Resource.NodesIndices;
            var nodes2 = sceneV2Resource.Nodes;

            for (var i = 0; i < conIndices.Length; i++)
            {
                var connIndex = conIndices[i];
                var conn = connections[connIndex];
                var connector = action.Connectors[conn.ActionIndex];
                // The resource node is fetched through nodesIndices because conn.NodeIndex is a
                // position in the built nodes array.
                var node2 = nodes2[nodesIndices[conn.NodeIndex]];

                var nodeReflectInfo = _reflectInfos[node2.NodeType.Type];

                connector.Connect(
                    action.Actions[conn.ActionIndex],
                    nodes[conn.NodeIndex],
                    nodeReflectInfo,
                    conn.MemberIndex);
            }
        }

        /// <summary>
        /// For each output resource, builds the outputs that receive the texture from a renderer
        /// node and subscribes them to its TextureReady event. The renderer node must implement
        /// ITextureSourceHolder or the cast throws.
        /// </summary>
        private void ConnectOutputs(
            SceneObject[] nodes,
            UnsafeIntArray outputsIndices,
            TextureOutputResource[] outputResources)
        {
            for (var i = 0; i < outputsIndices.Length; i++)
            {
                var outputResource = outputResources[outputsIndices[i]];
                var node = (ITextureSourceHolder)nodes[outputResource.TargetRendererNodeIndex];
                IOutput<Texture2D> texOutput;

                // Several output types are wrapped in an OutputGroup so one event handler feeds
                // all of them; a single type is used directly. At least one output type is
                // expected, since index 0 is read on the single path.
                if (outputResource.OutputTypes.Length > 1)
                {
                    var targetOutput = new IOutput<Texture2D>[outputResource.OutputTypes.Length];
                    for (var j = 0; j < outputResource.OutputTypes.Length; j++)
                    {
                        targetOutput[j] = CreateTextureOutput(
                            nodes,
                            outputResource,
                            j);
                    }
                    texOutput = new OutputGroup<Texture2D>(targetOutput);
                }
                else
                {
                    texOutput = CreateTextureOutput(
                        nodes,
                        outputResource,
                        0);
                }

                // texOutput is declared inside the loop, so each lambda captures its own output
                // and not the last one built.
                node.TextureSource.TextureReady += t => texOutput.SetData(t);
            }
        }

        /// <summary>
        /// Wraps the output node selected by outputIndex in the output class that matches its
        /// output type. The node at OutputNodeIndices[outputIndex] must be of the concrete class
        /// that the case casts to, otherwise InvalidCastException is thrown.
        /// </summary>
        private static IOutput<Texture2D> CreateTextureOutput(
            SceneObject[] nodes,
            TextureOutputResource resource,
            int outputIndex)
        {
            IOutput<Texture2D> targetOutput = null;
            var outputType = resource.OutputTypes[outputIndex];
            var outputNode = nodes[resource.OutputNodeIndices[outputIndex]];
            switch (outputType)
            {
                case TypeOutputs.RenderTexture:
                {
                    targetOutput = new TextureRendererSceneObjectOutput(
                        (TextureRendererSceneObject)outputNode);
                    break;
                }
                case TypeOutputs.Mask:
                {
                    targetOutput = new MaskModelSceneObjectOutput(
                        (MaskModelSceneObject)outputNode);
                    break;
                }
                case TypeOutputs.Mesh:
                {
                    targetOutput = new MeshSceneObjectOutput(
                        (MeshRendererSceneObject)outputNode);
                    break;
                }
                case TypeOutputs.SkinnedMesh:
                {
                    targetOutput = new SkinnedMeshSceneObjectOutput(
                        (SkinnedMeshRendererSceneObject)outputNode);
                    break;
                }
                case TypeOutputs.Blur:
                {
                    targetOutput = new BlurSceneObjectOutput(
                        (Blur2SceneObject)outputNode);
                    break;
                }
                case TypeOutputs.Glow:
                {
                    targetOutput = new GlowSceneObjectOutput(
                        (Glow2SceneObject)outputNode);
                    break;
                }
            }
            return targetOutput;
        }

        /// <summary>
        /// Blend states are fetched from the render support's blend state manager by description;
        /// states[i] comes from descriptions[blendIndices[i]]. Example: with blendIndices [4, 1], a
        /// binding with StateIndex 1 receives the state made from descriptions[1].
        /// </summary>
        public BlendState[] BuildBlendStates(UnsafeIntArray blendIndices, BlendDescription[] descriptions)
        {
            var states = new BlendState[blendIndices.Length];
            for (var i = 0; i < blendIndices.Length; i++)
            {
                var state = _game.RenderSupport.BlendStatesManager.GetResource(descriptions[blendIndices[i]]);
                states[i] = state;
            }
            return states;
        }

        /// <summary>
        /// Same scheme as blend states, through the sampler state manager.
        /// </summary>
        public SamplerState[] BuildSamplerStates(UnsafeIntArray samplerIndices, SamplerDescription[] descriptions)
        {
            var states = new SamplerState[samplerIndices.Length];
            for (var i = 0; i < samplerIndices.Length; i++)
            {
                var state = _game.RenderSupport.SamplerStatesManager.GetResource(descriptions[samplerIndices[i]]);
                states[i] = state;
            }
            return states;
        }

        /// <summary>
        /// Rasterizer contexts are built by the render support's context builder rather than
        /// fetched from a manager; order follows rasterizerIndices.
        /// </summary>
        public RasterizerContext[] BuildRasterizerContexts(UnsafeIntArray rasterizerIndices, RasterizerContextDescription[] descriptions)
        {
            var states = new RasterizerContext[rasterizerIndices.Length];
            for (var i = 0; i < rasterizerIndices.Length; i++)
            {
                var context = _game.RenderSupport.RasterizerContextBuilder.Build(descriptions[rasterizerIndices[i]]);
                states[i] = context;
            }
            return states;
        }

        /// <summary>
        /// Same scheme as blend states, through the stencil state manager.
        /// </summary>
        public StencilState[] BuildStencilStates(UnsafeIntArray stencilIndices, StencilDescription[] descriptions)
        {
            var states = new StencilState[stencilIndices.Length];
            for (var i = 0; i < stencilIndices.Length; i++)
            {
                var state = _game.RenderSupport.StencilStatesManager.GetResource(descriptions[stencilIndices[i]]);
                states[i] = state;
            }
            return states;
        }

        /// <summary>
        /// Projection states are created directly on the graphics device, one per entry in
        /// projectionIndices.
        /// </summary>
        public ProjectionState[] BuildProjectionStates(UnsafeIntArray projectionIndices, ProjectionDescription[] descriptions)
        {
            var states = new ProjectionState[projectionIndices.Length];
            for (var i = 0; i < projectionIndices.Length; i++)
            {
                var state = _game.GraphicsDevice.CreateState<ProjectionState>(descriptions[projectionIndices[i]]);
                states[i] = state;
            }
            return states;
        }

        /// <summary>
        /// Assigns blend states to nodes; StateIndex is a position in the array from
        /// BuildBlendStates. A node bound twice keeps the later state.
        /// </summary>
        public void BindBlendStates(
            SceneObject[] nodes,
            BlendState[] states,
            UnsafeIntArray blendBindingIndices,
            UnsafeGpuStateBindingArray resources)
        {
            for (var i = 0; i < blendBindingIndices.Length; i++)
            {
                var bindRes = resources[blendBindingIndices[i]];
                var node = nodes[bindRes.NodeIndex];
                var state = states[bindRes.StateIndex];
                node.BlendState = state;
            }
        }

        /// <summary>
        /// Same binding scheme as blend states, for samplers.
        /// </summary>
        public void BindSamplerStates(
            SceneObject[] nodes,
            SamplerState[] states,
            UnsafeIntArray samplerBindingIndices,
            UnsafeGpuStateBindingArray resources)
        {
            for (var i = 0; i < samplerBindingIndices.Length; i++)
            {
                var bindRes = resources[samplerBindingIndices[i]];
                var node = nodes[bindRes.NodeIndex];
                var state = states[bindRes.StateIndex];
                node.SamplerState = state;
            }
        }

        /// <summary>
        /// Same binding scheme, for rasterizer contexts; StateIndex here indexes the contexts
        /// array.
        /// </summary>
        public void BindRasterizerContexts(
            SceneObject[] nodes,
            RasterizerContext[] contexts,
            UnsafeIntArray rasterizerBindingIndices,
            UnsafeGpuStateBindingArray resources)
        {
            for (var i = 0; i < rasterizerBindingIndices.Length; i++)
            {
                var bindRes = resources[rasterizerBindingIndices[i]];
                var node = nodes[bindRes.NodeIndex];
                var context = contexts[bindRes.StateIndex];
                node.RasterizerContext = context;
            }
        }

        /// <summary>
        /// Same binding scheme, for stencil states.
        /// </summary>
        public void BindStencilStates(
            SceneObject[] nodes,
            StencilState[] states,
            UnsafeIntArray stencilBindingIndices,
            UnsafeGpuStateBindingArray resources)
        {
            for (var i = 0; i < stencilBindingIndices.Length; i++)
            {
                var bindRes = resources[stencilBindingIndices[i]];
                var node = nodes[bindRes.NodeIndex];
                var state = states[bindRes.StateIndex];
                node.StencilState = state;
            }
        }

        /// <summary>
        /// Same binding scheme, for projection states.
        /// </summary>
        public void BindProjectionStates(
            SceneObject[] nodes,
            ProjectionState[] states,
            UnsafeIntArray projectionBindingIndices,
            UnsafeGpuStateBindingArray resources)
        {
            for (var i = 0; i < projectionBindingIndices.Length; i++)
            {
                var bindRes = resources[projectionBindingIndices[i]];
                var node = nodes[bindRes.NodeIndex];
                var state = states[bindRes.StateIndex];
                node.ProjectionState = state;
            }
        }

        /// <summary>
        /// Builds a new effect for each effect resource from its effect list and assigns it to the
        /// node; a node named by two resources keeps the later effect.
        /// </summary>
        public void BindEffects(
            SceneObject[] nodes,
            UnsafeIntArray effectIndices,
            EffectResource[] resources)
        {
            for (var i = 0; i < effectIndices.Length; i++)
            {
                var effectRes = resources[effectIndices[i]];
                var node = nodes[effectRes.NodeIndex];
                var effect = _effectBuilder.BuildEffect(effectRes.Effects);
                node.Effect = effect;
            }
        }

        /// <summary>
        /// Adds layout elements to layout groups in index order, which is the order AddElement
        /// receives them. The group node must derive from AbstractLayoutGroupSceneObject and the
        /// element node must implement ILayoutElementHolder, or the casts throw.
        /// </summary>
        public void BindLayoutElementsToLayoutGroup(
            SceneObject[] nodes,
            UnsafeIntArray layoutElementBindingIndices,
            UnsafeLayoutElementBindingArray resources)
        {
            for (var i = 0; i < layoutElementBindingIndices.Length; i++)
            {
                var bindRes = resources[layoutElementBindingIndices[i]];
                var node = (AbstractLayoutGroupSceneObject)nodes[bindRes.LayoutGroupNodeIndex];
                var elementNode = (ILayoutElementHolder)nodes[bindRes.LayoutElementNodeIndex];
                node.AbstractLayoutGroup.AddElement(elementNode.LayoutElementInterface);
            }
        }

        /// <summary>
        /// Gives each layout element node its content node; the element node must implement
        /// ILayoutElementContentHolder.
        /// </summary>
        public void BindLayoutContentToLayoutElement(
            SceneObject[] nodes,
            UnsafeIntArray layoutContentBindingIndices,
            UnsafeLayoutContentBindingArray resources)
        {
            for (var i = 0; i < layoutContentBindingIndices.Length; i++)
            {
                var bindRes = resources[layoutContentBindingIndices[i]];
                var node = (ILayoutElementContentHolder)nodes[bindRes.LayoutElementNodeIndex];
                node.SetContent(nodes[bindRes.LayoutContentNodeIndex]);
            }
        }

        /// <summary>
        /// Table of 13 slots indexed by PropertyTypes code; only the bool, int and string slots are
        /// filled, each with the matching generic Register.
        /// </summary>
        private static Action<object, string, IEventListener[]>[] GetTranslatorsFunc()
        {
            var array = new Action<object, string, IEventListener[]>[13];
            array[(int)PropertyTypes.TypeBool] = SignalEventTranslator.Register<bool>;
            array[(int)PropertyTypes.TypeInt] = SignalEventTranslator.Register<int>;
            array[(int)PropertyTypes.TypeString] = SignalEventTranslator.Register<String>;
            return array;
        }

        /// <summary>
        /// Maps each node type code to the static PropertyMap of the class that implements it. Some
        /// codes share one map, such as both button types using AbstractButton's map; the layout
        /// sprite and text types use two closed forms of the same generic class.
        /// </summary>
        private static PropertyMap[] GetPropertyMaps()
        {
            var array = new PropertyMap[(int)NodeTypes.TypeMaximum];
            array[(int) NodeTypes.TypeScene] = SceneObject.PropertyMap;
            array[(int) NodeTypes.TypeSound] = SoundSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeSoundStream] = StreamingSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeBitmapTextMulti] = MultilineBitmapTextSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeTtfTextMulti] = MultilineTtfTextSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeSprite] = SpriteSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeTile] = TileSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeNinePatch] = NinePatchSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeVideoSprite] = VideoSpriteSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeParticle] = ParticleSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeCanvas] = ScreenSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeRenderer] = TextureRendererSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeBitmapText] = BitmapTextSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeTtfText] = TtfTextSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeRenderTarget] = RenderTargetSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeRenderTargetMask] = MaskTextureSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeRenderTargetMultiMask] = MultiMaskTextureSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeButton] = AbstractButton.PropertyMap;
            array[(int) NodeTypes.TypeButtonEx] = AbstractButton.PropertyMap;
            array[(int) NodeTypes.TypeTextEditText] = TtfTextEdit.PropertyMap;
            array[(int) NodeTypes.TypeTextEditBitmapText] = BitmapTextEdit.PropertyMap;
            array[(int) NodeTypes.TypeStatusbar] = ProgressBar.PropertyMap;
            array[(int) NodeTypes.TypeGlow] = GlowSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeBlur] = BlurSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeGlow2] = Glow2SceneObject.PropertyMap;
            array[(int) NodeTypes.TypeBlur2] = Blur2SceneObject.PropertyMap;
            array[(int) NodeTypes.TypeTexturedMesh] = TexturedMeshSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeLayeredBitmap2Text] = LayeredBitmap2TextSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeLayeredBitmap3Text] = LayeredBitmap3TextSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeLinearLayout] = LinearLayoutGroupSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeLayout] = LayoutGroupSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeLayoutSprite] = LayoutElementSceneObject<SpriteLayoutElement>.PropertyMap;
            array[(int) NodeTypes.TypeLayoutText] = LayoutElementSceneObject<TextLayoutElement>.PropertyMap;
            array[(int) NodeTypes.TypeLayoutTextBlock] = TextBlockLayoutElementSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeLayoutSize] = SizeLayoutElementSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeLayoutBounds] = BoundsLayoutElementSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeMesh] = MeshSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeRasterizer] = RasterizerSceneObject.PropertyMap;
            array[(int) NodeTypes.TypeVertexColorModel] = VertexColorModelSceneObject.PropertyMap;
            return array;
        }

        /// <summary>
        /// Fills far fewer slots than the property maps; both sound types share
        /// SoundPlayerSceneObject's map, and the button and text-edit types use the base
        /// SceneObject map. Any other type whose resource lists methods gets a "MethodMap not
        /// found" log line.
        /// </summary>
        private static MethodMap[] GetMethodMaps()
        {
            var array = new MethodMap[(int)NodeTypes.TypeMaximum];
            array[(int) NodeTypes.TypeScene] = SceneObject.MethodMap;
            array[(int) NodeTypes.TypeSound] = SoundPlayerSceneObject.MethodMap;
            array[(int) NodeTypes.TypeSoundStream] = SoundPlayerSceneObject.MethodMap;
            array[(int) NodeTypes.TypeParticle] = ParticleSceneObject.MethodMap;
            array[(int) NodeTypes.TypeButton] = SceneObject.MethodMap;
            array[(int) NodeTypes.TypeButtonEx] = SceneObject.MethodMap;
            array[(int) NodeTypes.TypeTextEditText] = SceneObject.MethodMap;
            array[(int) NodeTypes.TypeTextEditBitmapText] = SceneObject.MethodMap;
            array[(int) NodeTypes.TypeRenderTarget] = RenderTargetSceneObject.MethodMap;
            return array;
        }
    }
}
