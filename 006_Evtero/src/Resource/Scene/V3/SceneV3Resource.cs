/*
 * Plain data container for a scene with the same fields as SceneV2Resource plus two binding
 * groups: ParentModelBindingIndices with ParentModelBindingResources, and
 * LightMapNodeBindingIndices with LightMapNodeBindingResources. Each collection pairs an
 * UnsafeIntArray of indices with the records it belongs to, and no code here checks that the two
 * agree. Fields are read and written directly.
 */
using Evtero.Graphics.States;
using Evtero.Resource.Package;
using Evtero.Utils;

namespace Evtero.Resource.Scene.V3
{
    public class SceneV3Resource
    {
        public NodeTypeResource[] NodeTypes;
        public string[] Strings;

        /// <summary>
        /// NodeTypes and Strings are stand-alone tables, and from Nodes onward every group starts
        /// with its index array.
        /// </summary>
        public UnsafeIntArray NodesIndices;
        public NodeResource[] Nodes;

        public UnsafeIntArray OutputsIndices;
        public TextureOutputResource[] Outputs;

        public UnsafeIntArray ActionIndices;
        public ActionResource[] Actions;

        public UnsafeIntArray ConnectionIndices;
        public UnsafeActionConnectionArray Connections;

        public UnsafeIntArray StatesIndices;
        public StateResource[] States;

        public UnsafeIntArray RulesIndices;
        public RuleResource[] Rules;

        public UnsafeIntArray StateBindingsIndices;
        public UnsafeStateBindingArray StateBindings;

        public UnsafeIntArray OnEnterConnectionIndices;
        public UnsafeOnEnterConnectionArray OnEnterConnections;
        public UnsafeIntArray OnTransitionConnectionIndices;
        /// <summary>
        /// OnEnterConnections and OnTransitionConnections are kept apart, each with its own index
        /// array.
        /// </summary>
        public UnsafeOnTransitionConnectionArray OnTransitionConnections;

        public UnsafeIntArray ActionBindingIndices;
        public UnsafeActionBindingArray ActionBindings;

        public UnsafeIntArray TransitionIndices;
        public UnsafeTransitionArray Transitions;

        public UnsafeIntArray NodeSignalTranslatorIndices;
        public SignalEventTranslatorResource[] NodeSignalTranslators;

        public UnsafeIntArray StateSignalTranslatorIndices;
        public SignalEventTranslatorResource[] StateSignalTranslators;

        public UnsafeIntArray BlendIndices;
        public BlendDescription[] BlendDescriptions;
        public UnsafeIntArray BlendBindingIndices;
        public UnsafeGpuStateBindingArray BlendStateBindingResources;

        public UnsafeIntArray EffectIndices;
        public EffectResource[] EffectResources;

        /// <summary>
        /// ParentModelBindingIndices gets no initializer, unlike the index fields after it, so it
        /// stays null until assigned.
        /// </summary>
        public UnsafeIntArray ParentModelBindingIndices;
        public UnsafeParentModelBindingArray ParentModelBindingResources;

        /// <summary>
        /// These index fields start as StaticSingleton&lt;UnsafeIntArray&gt;.Instance, so a scene
        /// without sampler, rasterizer, stencil, projection, light, light map or layout data still
        /// holds that object instead of null. The description and binding arrays beside them start
        /// null.
        /// </summary>
        public UnsafeIntArray SamplerIndices = StaticSingleton<UnsafeIntArray>.Instance;
        public SamplerDescription[] SamplerDescriptions;
        public UnsafeIntArray SamplerBindingIndices = StaticSingleton<UnsafeIntArray>.Instance;
        public UnsafeGpuStateBindingArray SamplerStateBindingResources;

        public UnsafeIntArray RasterizerIndices = StaticSingleton<UnsafeIntArray>.Instance;
        public RasterizerContextDescription[] RasterizerContextDescriptions;
        public UnsafeIntArray RasterizerBindingIndices = StaticSingleton<UnsafeIntArray>.Instance;
        public UnsafeGpuStateBindingArray RasterizerStateBindingResources;

        public UnsafeIntArray StencilIndices = StaticSingleton<UnsafeIntArray>.Instance;
        public StencilDescription[] StencilDescriptions;
        public UnsafeIntArray StencilBindingIndices = StaticSingleton<UnsafeIntArray>.Instance;
        public UnsafeGpuStateBindingArray StencilStateBindingResources;

        /// <summary>
        /// Projection state uses the same four-field shape as blend state: indices, descriptions,
        /// binding indices and binding array.
        /// </summary>
        public UnsafeIntArray ProjectionIndices = StaticSingleton<UnsafeIntArray>.Instance;
        public ProjectionDescription[] ProjectionDescriptions;
        public UnsafeIntArray ProjectionBindingIndices = StaticSingleton<UnsafeIntArray>.Instance;
        public UnsafeGpuStateBindingArray ProjectionStateBindingResources;

        public UnsafeIntArray LightNodeBindingIndices = StaticSingleton<UnsafeIntArray>.Instance;
        public UnsafeLightModelBindingArray LightNodeBindingResources;

        /// <summary>
        /// Light map bindings follow the light node binding shape, with one index array, one
        /// binding array and no description array.
        /// </summary>
        public UnsafeIntArray LightMapNodeBindingIndices = StaticSingleton<UnsafeIntArray>.Instance;
        public UnsafeLightMapBindingArray LightMapNodeBindingResources;

        public UnsafeIntArray LayoutElementBindingIndices = StaticSingleton<UnsafeIntArray>.Instance;
        public UnsafeLayoutElementBindingArray LayoutElementBindingResources;

        public UnsafeIntArray LayoutContentBindingIndices = StaticSingleton<UnsafeIntArray>.Instance;
        public UnsafeLayoutContentBindingArray LayoutContentBindingResources;
    }
}
