/*
 * Splits a raw buffer of back-to-back sections into typed views without copying their data. Each
 * section starts with an int type id and a uint byte size. A static table, built once, maps each
 * known id to a fetcher that reads an element count and records where the elements start and how
 * large each element is. Some fetchers also append their id to one of three order lists, which
 * keeps the order in which node, action and rule sections appeared. After each section the
 * constructor seeks by the declared size, so sections without a fetcher are skipped and the next
 * header is always found.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Debug = System.Diagnostics.Debug;
using Evtero.Resource.Package;
using Evtero.Resource.Scene;
using Evtero.Resource.Particles;
using Evtero.BitmapFont;
using Evtero.Graphics;
using Evtero.Utils;
using Evtero.Resource.Sprite;

namespace Evtero.Resource.Package
{
    /// <summary>
    /// Holds the result of one pass over a section buffer: Sections gives per-id element views, and
    /// the order lists give the sequence of certain ids.
    /// </summary>
    public class SectionFetcher
    {
        /// <summary>
        /// Gets one entry per NodeSection or ContainerSection met, in buffer order, so two node
        /// sections in a row add two entries even though Sections keeps only the last view for each
        /// id.
        /// </summary>
        public readonly List<int> NodeSectionsOrder = new List<int>(5);
        /// <summary>
        /// Gets one entry per action section met (discrete, interpolate, sequence, parallel,
        /// repeat, timed, empty, method), in buffer order; an id repeats if its section appears
        /// more than once.
        /// </summary>
        public readonly List<int> ActionSectionsOrder = new List<int>(9);
        /// <summary>
        /// Only ParameterRuleSection adds to this list.
        /// </summary>
        public readonly List<int> RuleSectionsOrder = new List<int>(1);
        /// <summary>
        /// Indexed by section type id; a slot keeps its default value when no section of that id
        /// was read, and a later section with the same id replaces the earlier view.
        /// </summary>
        public readonly UnsafeArray[] Sections = new UnsafeArray[MaxSectionCount];

        /// <summary>
        /// Type ids as they appear in each section header, also used as indices into Sections and
        /// Fetchers; ids with no constant here (10, 15, 16, 18, 56) have no fetcher, so their
        /// sections are skipped.
        /// </summary>
        public const int Vector2DSection = 1;
        public const int StringSection = 2;
        public const int IntArraySection = 3;
        public const int DataSection = 4;
        public const int PropertySection = 5;
        public const int SpriteFrameSection = 6;
        public const int SpriteSheetSection = 7;
        public const int GlyphFrameSection = 8;
        public const int GlyphMapSection = 9;

        public const int NodeSection = 11;
        public const int ContainerSection = 12;

        public const int IntSection = 13;
        public const int SizeSection = 14;

        public const int BlendSection = 17;

        public const int TextureOutputsSection = 19;

        public const int RectangleSection = 20;

        public const int DiscreteSection = 21;
        public const int LinearInterpolateSection = 22;
        public const int InterpolateSection = 23;
        public const int EmptySection = 24;
        public const int SequenceSection = 25;
        public const int ParallelSection = 26;
        public const int TimedSection = 27;
        public const int RepeatSection = 28;

        public const int ActionConnectionsSection = 29;
        public const int MethodActionSection = 30;

        public const int ColorFSection = 31;

        public const int MethodSection = 32;

        public const int NodeTypeSection = 33;

        public const int StateSection = 34;
        public const int StateBindingSection = 35;
        public const int OnEnterConnectionSection = 36;
        public const int TransitionSection = 37;

        public const int ParameterRuleSection = 38;
        public const int NodeSignalTranslatorSection = 39;
        public const int StateSignalTranslatorSection = 40;

        public const int EffectSection = 41;
        public const int BlendStateBindingSection = 42;

        public const int ParticleEmitterSection = 43;
        public const int ParticleLayerSection = 44;
        public const int ParticlesSection = 45;

        public const int MeshSection = 46;
        public const int MeshVertexSection = 47;
        public const int SkinnedVertexSection= 48;
        public const int BoneVertexSection = 49;
        public const int SkinnedMeshSection = 50;

        public const int ParentModelBindingSection = 51;
        public const int ByteSection = 52;

        public const int PolylineSection = 53;

        public const int ActionBindingSection = 54;

        public const int OnTransitionConnectionSection = 55;

        public const int SceneV21Section = 57;
        public const int SceneV31Section = 58;

        public const int SamplerSection = 59;
        public const int RasterizerSection = 60;
        public const int StencilSection = 61;
        public const int ProjectionSection = 62;

        public const int SamplerStateBindingSection = 63;
        public const int RasterizerStateBindingSection = 64;
        public const int StencilStateBindingSection = 65;
        public const int ProjectionStateBindingSection = 66;

        public const int LightNodeBindingSection = 67;

        public const int LayoutElementBindingSection = 68;
        public const int LayoutContentBindingSection = 69;

        public const int LayeredGlyphMapSection = 70;
        public const int SubGlyphSection = 71;

        public const int TimedSection2 = 72;

        public const int LightMapNodeBindingSection = 73;

        /// <summary>
        /// One past the highest id (73); it sizes both Sections and Fetchers, and the constructor
        /// ignores any header id at or above it.
        /// </summary>
        public const int MaxSectionCount = 74;

        /// <summary>
        /// Built once when the type is initialized and shared by all instances; a null slot means
        /// the id has no fetcher.
        /// </summary>
        private static readonly Func<SectionFetcher, UnsafeBinaryReader, UnsafeArray>[] Fetchers = MakeFetchers();

        private static Func<SectionFetcher, UnsafeBinaryReader, UnsafeArray>[] MakeFetchers()
        {
            var f = new Func<SectionFetcher, UnsafeBinaryReader, UnsafeArray>[MaxSectionCount];
            // These fetchers ignore the SectionFetcher argument and only describe the data; the
            // element struct decides ElementSize, so it must match the layout written to the
            // buffer.
            f[Vector2DSection] = (p, r) => FetchValue<Vector2D>(r);
            f[SizeSection] = (p, r) => FetchValue<Size>(r);
            f[IntSection] = (p, r) => FetchValue<int>(r);
            f[StringSection] = (p, r) => FetchValue<StringData>(r);
            f[IntArraySection] = (p, r) => FetchValue<ArrayData>(r);
            f[RectangleSection] = (p, r) => FetchValue<Rectangle>(r);
            f[ColorFSection] = (p, r) => FetchValue<ColorF>(r);
            f[DataSection] = (p, r) => FetchValue<DataDecription>(r);
            f[PropertySection] = (p, r) => FetchValue<PropertyData>(r);
            f[MethodSection] = (p, r) => FetchValue<MethodData>(r);
            f[NodeTypeSection] = (p, r) => FetchValue<NodeTypeData>(r);
            f[SpriteSheetSection] = (p, r) => FetchValue<SpriteSheetData>(r);
            f[SpriteFrameSection] = (p, r) => FetchValue<SpriteFrameResource>(r);
            f[GlyphFrameSection] = (p, r) => FetchValue<GlyphResource>(r);
            f[GlyphMapSection] = (p, r) => FetchValue<GlyphMapData>(r);
            // Both scene section ids are read with the same struct, but each goes into its own
            // slot in Sections.
            f[SceneV31Section] = (p, r) => FetchValue<SceneData2>(r);
            f[SceneV21Section] = (p, r) => FetchValue<SceneData2>(r);
            f[BlendSection] = (p, r) => FetchValue<BlendData>(r);
            f[SamplerSection] = (p, r) => FetchValue<SamplerData>(r);
            f[RasterizerSection] = (p, r) => FetchValue<RasterizerData>(r);
            f[StencilSection] = (p, r) => FetchValue<StencilData>(r);
            f[ProjectionSection] = (p, r) => FetchValue<ProjectionData>(r);
            // All five state binding ids share the GpuStateBindingData layout while keeping
            // separate Sections slots, so callers can tell which kind of state each binding refers
            // to.
            f[BlendStateBindingSection] = (p, r) => FetchValue<GpuStateBindingData>(r);
            f[SamplerStateBindingSection] = (p, r) => FetchValue<GpuStateBindingData>(r);
            f[RasterizerStateBindingSection] = (p, r) => FetchValue<GpuStateBindingData>(r);
            f[StencilStateBindingSection] = (p, r) => FetchValue<GpuStateBindingData>(r);
            f[ProjectionStateBindingSection] = (p, r) => FetchValue<GpuStateBindingData>(r);
            f[EffectSection] = (p, r) => FetchValue<EffectData>(r);
            f[TextureOutputsSection] = (p, r) => FetchValue<TextureOutputData>(r);
            f[ActionConnectionsSection] = (p, r) => FetchValue<ActionConnectionData>(r);
            f[StateBindingSection] = (p, r) => FetchValue<StateBindingData>(r);
            f[OnEnterConnectionSection] = (p, r) => FetchValue<OnEnterConnectionData>(r);
            f[TransitionSection] = (p, r) => FetchValue<TransitionData>(r);
            f[NodeSignalTranslatorSection] = (p, r) => FetchValue<SignalEventTranslatorData>(r);
            f[StateSignalTranslatorSection] = (p, r) => FetchValue<SignalEventTranslatorData>(r);
            f[StateSection] = (p, r) => FetchValue<StateData>(r);
            f[ParticleEmitterSection] = (p, r) => FetchValue<EmitterResource>(r);
            f[ParticleLayerSection] = (p, r) => FetchValue<ParticleLayerData>(r);
            f[ParticlesSection] = (p, r) => FetchValue<ParticlesData>(r);
            f[MeshSection] = (p, r) => FetchValue<MeshData>(r);
            f[MeshVertexSection] = (p, r) => FetchValue<MeshVertex>(r);
            f[SkinnedVertexSection] = (p, r) => FetchValue<SkinnedVertex>(r);
            f[BoneVertexSection] = (p, r) => FetchValue<BoneVertex>(r);
            f[SkinnedMeshSection] = (p, r) => FetchValue<SkinnedMeshData>(r);
            f[ParentModelBindingSection] = (p, r) => FetchValue<ParentModelBindingData>(r);
            f[LightNodeBindingSection] = (p, r) => FetchValue<LightNodeBindingData>(r);
            f[LightMapNodeBindingSection] = (p, r) => FetchValue<LightMapNodeBindingData>(r);
            f[ByteSection] = (p, r) => FetchValue<byte>(r);
            f[PolylineSection] = (p, r) => FetchValue<PolylineData>(r);
            f[ActionBindingSection] = (p, r) => FetchValue<ActionBindingData>(r);
            f[OnTransitionConnectionSection] = (p, r) => FetchValue<OnTransitionConnectionData>(r);
            f[LayoutElementBindingSection] = (p, r) => FetchValue<LayoutElementBindingData>(r);
            f[LayoutContentBindingSection] = (p, r) => FetchValue<LayoutContentBindingData>(r);
            // The layered glyph map section is described with SubGlyphMapData elements.
            f[LayeredGlyphMapSection] = (p, r) => FetchValue<SubGlyphMapData>(r);
            f[SubGlyphSection] = (p, r) => FetchValue<SubGlyphResource>(r);

            // From here on each fetcher also records its id in an order list before building the
            // view, so the list order follows the buffer order.
            f[ParameterRuleSection] = (p, r) => {
                p.RuleSectionsOrder.Add(ParameterRuleSection);
                
                return FetchValue<ParameterRuleData>(r);
            };

            f[NodeSection] = (p, r) => {
                p.NodeSectionsOrder.Add(NodeSection);

                return FetchValue<NodeData>(r);
            };

            f[ContainerSection] = (p, r) => {
                p.NodeSectionsOrder.Add(ContainerSection);

                return FetchValue<ContainerNodeData>(r);
            };

            f[DiscreteSection] = (p, r) => {
                p.ActionSectionsOrder.Add(DiscreteSection);

                return FetchValue<DiscreteActionData>(r);
            };

            f[LinearInterpolateSection] = (p, r) => {
                p.ActionSectionsOrder.Add(LinearInterpolateSection);

                return FetchValue<LinearInterpolateActionData>(r);
            };

            f[InterpolateSection] = (p, r) => {
                p.ActionSectionsOrder.Add(InterpolateSection);

                return FetchValue<InterpolateActionData>(r);
            };

            // Sequence, Parallel and Empty sections are read as plain ints, so ElementSize is 4
            // and ElementsCount counts ints.
            f[SequenceSection] = (p, r) => {
                p.ActionSectionsOrder.Add(SequenceSection);

                return FetchValue<int>(r);
            };

            f[ParallelSection] = (p, r) => {
                p.ActionSectionsOrder.Add(ParallelSection);

                return FetchValue<int>(r);
            };

            f[RepeatSection] = (p, r) => {
                p.ActionSectionsOrder.Add(RepeatSection);

                return FetchValue<RepeatActionData>(r);
            };

            f[TimedSection] = (p, r) => {
                p.ActionSectionsOrder.Add(TimedSection);

                return FetchValue<TimedActionData>(r);
            };
            
            f[TimedSection2] = (p, r) => {
                p.ActionSectionsOrder.Add(TimedSection2);

                return FetchValue<TimedActionData2>(r);
            };

            f[EmptySection] = (p, r) => {
                p.ActionSectionsOrder.Add(EmptySection);

                return FetchValue<int>(r);
            };

            f[MethodActionSection] = (p, r) => {
                p.ActionSectionsOrder.Add(MethodActionSection);

                return FetchValue<MethodActionData>(r);
            };

            return f;
        }

        /// <summary>
        /// buffer must start with sectionCount sections, each laid out as header then payload; with
        /// sectionCount 0 nothing is read and all order lists stay empty.
        /// </summary>
        public unsafe SectionFetcher(byte* buffer, uint sectionCount)
        {
            var reader = new UnsafeBinaryReader(buffer);

            for (var i = 0; i < sectionCount; ++i)
            {
                var sectionType = reader.ReadInt32();
                var sectionSize = reader.ReadUInt32();

                // Marks where the payload starts, just after the 8-byte header, so the seek below
                // does not depend on how far the fetcher read.
                var currentPosition = reader.Position;

                // The range check keeps ids at or above MaxSectionCount from indexing past the
                // fetcher table.
                if (sectionType < MaxSectionCount && Fetchers[sectionType] != null)
                {
                    Sections[sectionType] = Fetchers[sectionType](this, reader);
                }

                // Example: a header at position 0 makes currentPosition 8, and with sectionSize 24
                // the next header is read at 32, whatever the fetcher consumed.
                var offset = currentPosition + sectionSize;
                reader.SetPosition(offset,
                    UnsafeBinaryReader.SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Reads the leading element count and records the reader's position just after it as the
        /// start of the elements; it does not move past the elements, because the constructor's
        /// seek does that. Marshal.SizeOf gives T's marshaled size.
        /// </summary>
        private static unsafe UnsafeArray FetchValue<T>(UnsafeBinaryReader reader)
        {
            var elementsCount = reader.ReadInt32();

            return new UnsafeArray
            {
                Pointer = reader.CurrentPointer,
                ElementSize = Marshal.SizeOf(typeof(T)),
                ElementsCount = elementsCount,
            };
        }
    }
}
