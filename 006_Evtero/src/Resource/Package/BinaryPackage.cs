/*
 * Loads a binary resource package from a stream and turns its sections into typed resources. The
 * constructor wraps the stream in PackageFile and hands its buffer to SectionFetcher, which splits
 * it into sections. It then keeps raw pointers to the value tables and eagerly builds shared
 * arrays of states, actions, rules, nodes and GPU state descriptions through the Creators table.
 * Named entries are only indexed at construction, with each name mapped to the address of its
 * record; ReadResource and GetEntries pick a static getter by the requested Type and decode one
 * entry on demand. Records refer to each other by integer indices into the string, int-array and
 * value tables, so those tables must be built before anything that reads them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Evtero.Resource.Scene.V3;
using Evtero.Utils;


namespace Evtero.Resource.Package
{
	/// <summary>
	/// Decoders are static methods that receive the package explicitly, which lets one static
	/// Creators table serve every instance.
	/// </summary>
	public class BinaryPackage : Package
	{
		/// <summary>
		/// Supplies the buffer that SectionFetcher splits into sections and the base offset that
		/// GetStream adds to stream descriptors.
		/// </summary>
		private readonly PackageFile _file;
		/// <summary>
		/// Kept so GetStream can build bounded readers over it and Dispose can close it.
		/// </summary>
		private readonly Stream _stream;

		/// <summary>
		/// Shared table of 32-bit cells; GetValue and other readers treat a cell as an int, a
		/// float, a bool or the start of a Color, depending on the value type.
		/// </summary>
		private readonly unsafe int* _ints;
		/// <summary>
		/// Typed views of fixed-size record tables, indexed directly with indices taken from int
		/// arrays; pointer indexing is unchecked, so every index must lie inside its section.
		/// </summary>
		private readonly unsafe Vector2D* _vectors;
		private readonly unsafe Size* _size;
		private readonly unsafe ColorF* _colorsF;
		private readonly unsafe Rectangle* _rectangles;
		private readonly unsafe Sprite.SpriteFrameResource* _spriteFrames;
		private readonly unsafe Graphics.MeshVertex* _meshVertex;
		private readonly unsafe Graphics.SkinnedVertex* _skinnedVertex;
		private readonly unsafe Graphics.BoneVertex* _boneVertex;
		private readonly unsafe BitmapFont.GlyphResource* _glyphs;
		private readonly unsafe BitmapFont.SubGlyphResource* _subFlyphs;
		private readonly unsafe PropertyData* _propertyData;
		private readonly unsafe MethodData* _methodData;
		private readonly unsafe Particles.EmitterResource* _emitterResource;
		private readonly unsafe ParticleLayerData* _particleLayerData;

		/// <summary>
		/// Added to each DataDecription offset in GetStream to get the absolute position in the
		/// stream.
		/// </summary>
		private readonly long _baseRawDataOffset;

		/// <summary>
		/// Built once from the IntArrays section; most records hold an index into this array rather
		/// than storing lists inline.
		/// </summary>
		private readonly Utils.UnsafeIntArray[] _intArrays;
		/// <summary>
		/// String table indexed by the descriptor number that records store; entries stay null when
		/// the registry section is empty.
		/// </summary>
		private readonly string[] _strings;

		/// <summary>
		/// Built before _nodeResources because node decoding looks up each node's type here.
		/// </summary>
		private readonly NodeTypeResource[] _nodeTypeResource;
		private readonly NodeResource[] _nodeResources;
		private readonly ActionResource[] _actionResources;

		/// <summary>
		/// Package-wide arrays that every scene built by GetSceneV3Resource or GetSceneV2Resource
		/// shares by reference; a scene selects its members through its own index lists.
		/// </summary>
		private readonly Graphics.States.BlendDescription[] _blendDescriptions;
		private readonly Graphics.States.SamplerDescription[] _samplerDescriptions;
		private readonly Graphics.States.RasterizerContextDescription[] _rasterizerDescriptions;
		private readonly Graphics.States.StencilDescription[] _stencilDescriptions;
		private readonly Graphics.States.ProjectionDescription[] _projectionDescriptions;

		private readonly EffectResource[] _effectResources;

		private readonly TextureOutputResource[] _outputResources;
		private readonly StateResource[] _stateResources;
		private readonly RuleResource[] _ruleResources;
		private readonly SignalEventTranslatorResource[] _nodeSignalTranslatorResources;
		private readonly SignalEventTranslatorResource[] _stateSignalTranslatorResources;
		/// <summary>
		/// Binding and connection tables constructed directly from their raw sections rather than
		/// through Creators.
		/// </summary>
		private readonly UnsafeStateBindingArray _stateBindingResources;
		private readonly UnsafeActionBindingArray _actionBindingResources;
		private readonly UnsafeActionConnectionArray _connectionResources;
		private readonly UnsafeOnEnterConnectionArray _onEnterConnectionResources;
		private readonly UnsafeTransitionArray _transitionResources;
		private readonly UnsafeGpuStateBindingArray _blendStateBindingResources;
		private readonly UnsafeGpuStateBindingArray _samplerStateBindingResources;
		private readonly UnsafeGpuStateBindingArray _rasterizerStateBindingResources;
		private readonly UnsafeGpuStateBindingArray _stencilStateBindingResources;
		private readonly UnsafeGpuStateBindingArray _projectionStateBindingResources;
		private readonly UnsafeOnTransitionConnectionArray _onTransitionConnectionResources;
		private readonly UnsafeParentModelBindingArray _parentModelBindingResources;
		private readonly UnsafeLightModelBindingArray _lightNodeBindingResources;
		private readonly UnsafeLightMapBindingArray _lightMapNodeBindingResources;
		private readonly UnsafeLayoutElementBindingArray _layoutElementBindingResources;
		private readonly UnsafeLayoutContentBindingArray _layoutContentBindingResources;

		/// <summary>
		/// Each map goes from an entry name to the address of its record in the section; nothing is
		/// decoded until a getter is asked for that name.
		/// </summary>
		private readonly Dictionary<string, IntPtr> _spriteSheetsNamePointer;
		private readonly Dictionary<string, IntPtr> _glyphMapsNamePointer;
		private readonly Dictionary<string, IntPtr> _subGlyphsNamePointer;
		private readonly Dictionary<string, IntPtr> _meshNamePointer;
		private readonly Dictionary<string, IntPtr> _skinnedMeshNamePointer;
		private readonly Dictionary<string, IntPtr> _dataDescrNamePointer;
		private readonly Dictionary<string, IntPtr> _sceneV3NamePointer;
		private readonly Dictionary<string, IntPtr> _sceneV2NamePointer;
		private readonly Dictionary<string, IntPtr> _particlesNamePointer;
		private readonly Dictionary<string, IntPtr> _polylineNamePointer;

		/// <summary>
		/// Start of the package buffer; SectionFetcher reads the section layout from here.
		/// </summary>
		private readonly IntPtr _pointer;

		/// <summary>
		/// Decoder delegates indexed by a byte-cast enum value that is also the number of the
		/// section holding those records, which BuildResource relies on.
		/// </summary>
		private static readonly Delegate[] Creators = MakeCreators();

		/// <summary>
		/// Values from ResourceType, ActionResourceType, RuleResourceType, NodeResourceType and
		/// StateType all index this one array, so their byte values must stay distinct and below
		/// its length, or a later assignment overwrites an earlier one. Slots that are never
		/// assigned stay null. Each delegate's declared return type decides which T it can be cast
		/// to in BuildResource and BuildResources.
		/// </summary>
		private static Delegate[] MakeCreators()
		{
			var dict = new Delegate[74];
			dict[(byte)ResourceType.NodeResource] = new Func<BinaryPackage, IntPtr, NodeResource>(CreateNodeResource);
			dict[(byte)ResourceType.V3Container] = new Func<BinaryPackage, IntPtr, NodeResource>(CreateContainerResource);
			dict[(byte)ActionResourceType.Discrete] = new Func<BinaryPackage, IntPtr, ActionResource>(CreateDiscreteActionResource);
			dict[(byte)ActionResourceType.Parallel] = new Func<BinaryPackage, IntPtr, ActionResource>(CreateParallelActionResource);
			dict[(byte)ActionResourceType.Sequence] = new Func<BinaryPackage, IntPtr, ActionResource>(CreateSequenceActionResource);
			dict[(byte)ActionResourceType.LinearInterpolate] = new Func<BinaryPackage, IntPtr, ActionResource>(CreateLinearInterpolateActionResource);
			dict[(byte)ActionResourceType.Interpolate] = new Func<BinaryPackage, IntPtr, ActionResource>(CreateInterpolateActionResource);
			dict[(byte)ActionResourceType.Repeat] = new Func<BinaryPackage, IntPtr, ActionResource>(CreateRepeatActionResource);
			dict[(byte)ActionResourceType.Empty] = new Func<BinaryPackage, IntPtr, ActionResource>(CreateEmptyActionResource);
			dict[(byte)ActionResourceType.OneShot] = new Func<BinaryPackage, IntPtr, ActionResource>(CreateTimedActionResource);
			dict[(byte) ActionResourceType.TimedActionData2] = new Func<BinaryPackage, IntPtr, ActionResource>(CreateTimedActionResource2);
			dict[(byte)ActionResourceType.Method] = new Func<BinaryPackage, IntPtr, ActionResource>(CreateMethodActionResource);
			dict[(byte)RuleResourceType.State] = new Func<BinaryPackage, IntPtr, StateResource>(CreateStateResource);
			dict[(byte)RuleResourceType.Parameter] = new Func<BinaryPackage, IntPtr, RuleResource>(CreateParameterRuleResource);
			// Node and state translators share one decoder; only the section they are read from
			// differs.
			dict[(byte)RuleResourceType.NodeSignalTranslator] = new Func<BinaryPackage, IntPtr, SignalEventTranslatorResource>(CreateSignalEventTranslatorResource);
			dict[(byte)RuleResourceType.StateSignalTranslator] = new Func<BinaryPackage, IntPtr, SignalEventTranslatorResource>(CreateSignalEventTranslatorResource);
			dict[(byte)NodeResourceType.TextureOutput] = new Func<BinaryPackage, IntPtr, TextureOutputResource>(CreateTextureOutputResource);
			dict[(byte)Graphics.States.StateType.Blend] = new Func<BinaryPackage, IntPtr, Graphics.States.BlendDescription>(CreateBlendDescription);
			dict[(byte)Graphics.States.StateType.Sampler] = new Func<BinaryPackage, IntPtr, Graphics.States.SamplerDescription>(CreateSamplerDescription);
			dict[(byte)Graphics.States.StateType.RasterizerContext] = new Func<BinaryPackage, IntPtr, Graphics.States.RasterizerContextDescription>(CreateRasterizerDescription);
			dict[(byte)Graphics.States.StateType.Stencil] = new Func<BinaryPackage, IntPtr, Graphics.States.StencilDescription>(CreateStencilDescription);
			dict[(byte)Graphics.States.StateType.Projection] = new Func<BinaryPackage, IntPtr, Graphics.States.ProjectionDescription>(CreateProjectionDescription);
			dict[(byte)NodeResourceType.Effect] = new Func<BinaryPackage, IntPtr, EffectResource>(CreateEffectResource);
			dict[(byte)ResourceType.NodeType] = new Func<BinaryPackage, IntPtr, NodeTypeResource>(CreateNodeTypeResource);
			return dict;
		}

		/// <summary>
		/// Getters for named entries, keyed by the exact Type passed to ReadResource.
		/// </summary>
		private static readonly Dictionary<Type, Func<string, BinaryPackage, object>> Funcs = CreateFuncs();


		/// <summary>
		/// Name listers per type; mesh and textured mesh share one name map, and so do the two
		/// skinned variants.
		/// </summary>
		private static readonly Dictionary<Type, Func<BinaryPackage, string[]>> GetNameFuncs = CreateGetNamesFuncs();


		private static Dictionary<Type, Func<string, BinaryPackage, object>> CreateFuncs()
		{
			return new Dictionary<Type, Func<string, BinaryPackage, object>>
			{
				{typeof(Sprite.SpriteResource), GetSpriteResource},
				{typeof(Graphics.PolylineSheet), GetPolylineResource},
				{typeof(Graphics.Mesh), GetMeshResource },
				{typeof(Mesh.TexturedMeshResource), GetTexturedMeshResource},
				{typeof(Graphics.SkinnedMesh), GetSkinnedMeshResource},
				{typeof(SkinnedMesh.TexturedSkinnedMeshResource), GetTexturedSkinnedMeshResource},
				{typeof(BitmapFont.BitmapFontResource), GetGlyphMapResource },
				{typeof(SceneV3Resource), GetSceneV3Resource },
				{typeof(SceneV2Resource), GetSceneV2Resource },
				{typeof(Particles.ParticlesResource), GetParticlesResource },
				{typeof(Stream), GetStream}
			};
		}

		private static Dictionary<Type, Func<BinaryPackage, string[]>> CreateGetNamesFuncs()
		{
			return new Dictionary<Type, Func<BinaryPackage, string[]>>
			{
				{typeof(Sprite.SpriteResource), (p) => GetEntriesNames(p._spriteSheetsNamePointer)},
				{typeof(Graphics.PolylineSheet), (p) => GetEntriesNames(p._polylineNamePointer)},
				{typeof(Graphics.Mesh), (p) => GetEntriesNames(p._meshNamePointer) },
				{typeof(Mesh.TexturedMeshResource), (p) => GetEntriesNames(p._meshNamePointer)},
				{typeof(Graphics.SkinnedMesh), (p) => GetEntriesNames(p._skinnedMeshNamePointer)},
				{typeof(SkinnedMesh.TexturedSkinnedMeshResource), (p) => GetEntriesNames(p._skinnedMeshNamePointer)},
				{typeof(BitmapFont.BitmapFontResource), (p) => GetEntriesNames(p._glyphMapsNamePointer)},
				{typeof(SceneV3Resource), (p) => GetEntriesNames(p._sceneV3NamePointer) },
				{typeof(SceneV2Resource), (p) => GetEntriesNames(p._sceneV2NamePointer) },
				{typeof(Particles.ParticlesResource), (p) => GetEntriesNames(p._particlesNamePointer) },
				{typeof(Stream), (p) => GetEntriesNames(p._dataDescrNamePointer) }
			};
		}

		/// <summary>
		/// Order matters here. Strings and int arrays come first because every creator reads them,
		/// node types come before nodes, and the name maps need _strings for their keys. The
		/// instance is passed to creators while it is still being constructed, so a creator may
		/// only read fields that are assigned before its own call.
		/// </summary>
		public unsafe BinaryPackage(Stream stream)
		{
			_stream = stream;
			_file = new PackageFile(stream);
			_baseRawDataOffset = _file.BaseDataOffset;

			_pointer = _file.Buffer;
			// Sections are addressed by ResourceSectionType value throughout the constructor.
			var sectionFetcher = new SectionFetcher((byte*)_pointer, _file.SectionsCount);
			var sections = sectionFetcher.Sections;

			_ints = (int*)sections[(int)ResourceSectionType.Integers].Pointer;
			_vectors = (Vector2D*)sections[(int)ResourceSectionType.Vectors].Pointer;
			_size = (Size*)sections[(int)ResourceSectionType.Size].Pointer;
			_colorsF = (ColorF*)sections[(int)ResourceSectionType.ColorF].Pointer;
			_rectangles = (Rectangle*)sections[(int)ResourceSectionType.Rectangles].Pointer;
			_glyphs = (BitmapFont.GlyphResource*)sections[(int)ResourceSectionType.Glyphs].Pointer;
			_subFlyphs = (BitmapFont.SubGlyphResource*)sections[(int)ResourceSectionType.SubGlyphs].Pointer;
			_spriteFrames = (Sprite.SpriteFrameResource*)sections[(int)ResourceSectionType.SpriteFrames].Pointer;
			_meshVertex = (Graphics.MeshVertex*)sections[(int)ResourceSectionType.MeshVertex].Pointer;
			_skinnedVertex = (Graphics.SkinnedVertex*)sections[(int)ResourceSectionType.SkinnedVertex].Pointer;
			_boneVertex = (Graphics.BoneVertex*)sections[(int)ResourceSectionType.BoneVertex].Pointer;
			_propertyData = (PropertyData*)sections[(int)ResourceSectionType.PropertyData].Pointer;
			_methodData = (MethodData*)sections[(int)ResourceSectionType.MethodData].Pointer;
			_emitterResource = (Particles.EmitterResource*)sections[(int)ResourceSectionType.EmitterResource].Pointer;
			_particleLayerData = (ParticleLayerData*)sections[(int)ResourceSectionType.ParticleLayerData].Pointer;

			// These two arrays are built before any creator runs, since creators resolve names and
			// lists through them.
			_intArrays = BuildIntArrays(sections[(int)ResourceSectionType.IntArrays]);
			_strings = BuildStrings(sections);

			_blendDescriptions = BuildResource<Graphics.States.BlendDescription>((int)Graphics.States.StateType.Blend, sections);
			_samplerDescriptions = BuildResource<Graphics.States.SamplerDescription>((int)Graphics.States.StateType.Sampler, sections);
			_rasterizerDescriptions = BuildResource<Graphics.States.RasterizerContextDescription>((int)Graphics.States.StateType.RasterizerContext, sections);
			_stencilDescriptions = BuildResource<Graphics.States.StencilDescription>((int)Graphics.States.StateType.Stencil, sections);
			_projectionDescriptions = BuildResource<Graphics.States.ProjectionDescription>((int)Graphics.States.StateType.Projection, sections);
			_effectResources = BuildResource<EffectResource>((int)NodeResourceType.Effect, sections);
			// Must be filled before _nodeResources two steps below, because CopyFields reads node
			// types from it.
			_nodeTypeResource = BuildResource<NodeTypeResource>((int)ResourceType.NodeType, sections);
			// Action, node and rule records are spread over several sections; the fetcher's order
			// lists fix how those sections are concatenated and so which global index each record
			// gets.
			_actionResources = BuildResources<ActionResource>(sectionFetcher.ActionSectionsOrder, sections);
			_nodeResources = BuildResources<NodeResource>(sectionFetcher.NodeSectionsOrder, sections);
			_outputResources = BuildResource<TextureOutputResource>((int)NodeResourceType.TextureOutput, sections);
			_stateResources = BuildResource<StateResource>((int)RuleResourceType.State, sections);
			_ruleResources = BuildResources<RuleResource>(sectionFetcher.RuleSectionsOrder, sections);
			_nodeSignalTranslatorResources = BuildResource<SignalEventTranslatorResource>((int)RuleResourceType.NodeSignalTranslator, sections);
			_stateSignalTranslatorResources = BuildResource<SignalEventTranslatorResource>((int)RuleResourceType.StateSignalTranslator, sections);
			_actionBindingResources = new UnsafeActionBindingArray(sections[(int)ResourceSectionType.ActionBindings]);
			_connectionResources = new UnsafeActionConnectionArray(sections[(int)ResourceSectionType.ActionConnections]);
			_stateBindingResources = new UnsafeStateBindingArray(sections[(int)ResourceSectionType.StateBindings]);
			_onEnterConnectionResources = new UnsafeOnEnterConnectionArray(sections[(int)ResourceSectionType.OnEnterConnections]);
			_transitionResources = new UnsafeTransitionArray(sections[(int)ResourceSectionType.Transitions]);
			_blendStateBindingResources = new UnsafeGpuStateBindingArray(sections[(int)ResourceSectionType.GpuStateBindings]);
			_samplerStateBindingResources = new UnsafeGpuStateBindingArray(sections[(int)ResourceSectionType.SamplerStateBindings]);
			_rasterizerStateBindingResources = new UnsafeGpuStateBindingArray(sections[(int)ResourceSectionType.RasterizerStateBindings]);
			_stencilStateBindingResources = new UnsafeGpuStateBindingArray(sections[(int)ResourceSectionType.StencilStateBindings]);
			_projectionStateBindingResources = new UnsafeGpuStateBindingArray(sections[(int)ResourceSectionType.ProjectionStateBindings]);
			_onTransitionConnectionResources = new UnsafeOnTransitionConnectionArray(sections[(int)ResourceSectionType.OnTransitionConnections]);
			_parentModelBindingResources = new UnsafeParentModelBindingArray(sections[(int)ResourceSectionType.ParentModelBindings]);
			_lightNodeBindingResources = new UnsafeLightModelBindingArray(sections[(int)ResourceSectionType.LightModelBindings]);
			_lightMapNodeBindingResources = new UnsafeLightMapBindingArray(sections[(int)ResourceSectionType.LightMapBinding]);
			_layoutElementBindingResources = new UnsafeLayoutElementBindingArray(sections[(int)ResourceSectionType.LayoutElementBindings]);
			_layoutContentBindingResources = new UnsafeLayoutContentBindingArray(sections[(int)ResourceSectionType.LayoutContentBindings]);

			// Name maps are built last because their keys come from _strings; a duplicate name
			// within one section makes Dictionary.Add throw.
			_spriteSheetsNamePointer = ConstructNamePointerMap(sections[(int)ResourceSectionType.SpriteSheets]);
			_meshNamePointer = ConstructNamePointerMap(sections[(int)ResourceSectionType.MeshSheets]);
			_skinnedMeshNamePointer = ConstructNamePointerMap(sections[(int)ResourceSectionType.SkinnedMeshSheets]);
			_glyphMapsNamePointer = ConstructNamePointerMap(sections[(int)ResourceSectionType.GlyphMaps]);
			_subGlyphsNamePointer = ConstructNamePointerMap(sections[(int)ResourceSectionType.SubGlyphSheets]);
			_dataDescrNamePointer = ConstructNamePointerMap(sections[(int)ResourceSectionType.Streams]);
			_particlesNamePointer = ConstructNamePointerMap(sections[(int)ResourceSectionType.ParticlesResources]);
			_polylineNamePointer = ConstructNamePointerMap(sections[(int)ResourceSectionType.PolylineSheets]);
			_sceneV3NamePointer = ConstructNamePointerMap(sections[(int)ResourceSectionType.SceneV3]);
			_sceneV2NamePointer = ConstructNamePointerMap(sections[(int)ResourceSectionType.SceneV2]);
		}

		/// <summary>
		/// Decodes every string descriptor as UTF-8 from the registry bytes. The registry is first
		/// copied into a managed byte array because ReadString takes a byte[]; each StringData then
		/// supplies an offset and a byte length into it. For example, a descriptor with Offset 10
		/// and Length 4 yields the string held in registry bytes 10 to 13. With an empty registry
		/// the loop is skipped and every slot stays null.
		/// </summary>
		private unsafe string[] BuildStrings(UnsafeArray[] sections)
		{
			var decoder = new Utils.BufferedStringDecoder(Encoding.UTF8.GetDecoder(), 1024);
			// One slot per descriptor, so descriptor numbers and _strings indices coincide.
			var strings = new string[sections[(int)ResourceSectionType.Descriptors].ElementsCount];
			var registry = sections[(int)ResourceSectionType.Registry];
			if (registry.ElementsCount > 0)
			{
				var managedRegistry = new byte[registry.ElementsCount];
				System.Runtime.InteropServices.Marshal.Copy(new IntPtr(registry.Pointer), managedRegistry, 0, registry.ElementsCount);
				var pData = (StringData*)sections[(int)ResourceSectionType.Descriptors].Pointer;
				for (int i = 0; i < sections[(int)ResourceSectionType.Descriptors].ElementsCount; i++)
				{
					strings[i] = decoder.ReadString(managedRegistry, (*pData).Offset, (*pData).Length);
					pData++;
				}
			}
			return strings;
		}

		/// <summary>
		/// Each ArrayData header gives a byte offset measured from the start of the section, not
		/// from the header itself, plus a count. For example, headers {Offset 32, Count 3} and
		/// {Offset 44, Count 0} give a three-int array at section start + 32 and an empty one at +
		/// 44.
		/// </summary>
		private unsafe Utils.UnsafeIntArray[] BuildIntArrays(UnsafeArray section)
		{
			var res = new Utils.UnsafeIntArray[section.ElementsCount];
			var pointer = section.Pointer;
			var data = (ArrayData*)pointer;
			for (int i = 0; i < section.ElementsCount; i++)
			{
				// pointer stays at the section start; only data advances to the next header.
				res[i] = new Utils.UnsafeIntArray(pointer + data->Offset, data->Count);
				data++;
			}
			return res;
		}

		/// <summary>
		/// Decodes one section whose number equals its Creators slot, stepping ElementSize bytes
		/// per record so the stride comes from the file rather than from the size of a record
		/// struct. The cast throws InvalidCastException if the stored delegate cannot be viewed as
		/// returning T. A null slot is only invoked, and then fails, when the section actually has
		/// records.
		/// </summary>
		private unsafe T[] BuildResource<T>(int sectionId, UnsafeArray[] sections)
		{
			var sect = sections[sectionId];
			var creator = (Func<BinaryPackage, IntPtr, T>)Creators[sectionId];
			var res = new T[sect.ElementsCount];
			byte* ptr = sect.Pointer;
			for (int i = 0; i < sect.ElementsCount; i++)
			{
				res[i] = creator(this, new IntPtr(ptr));
				ptr += sect.ElementSize;
			}
			return res;
		}

		/// <summary>
		/// Concatenates several sections into one array in the given order. For example, order [A,
		/// B] with 3 and 2 records puts A's records at 0 to 2 and B's at 3 to 4, so indices stored
		/// elsewhere refer to these combined positions and depend on the order list. The first pass
		/// only sums counts so the array is allocated once at its exact size.
		/// </summary>
		private unsafe T[] BuildResources<T>(List<int> order, UnsafeArray[] sections)
		{
			int count = 0;
			for (int i = 0; i < order.Count; ++i)
				count += sections[order[i]].ElementsCount;
			var resources = new T[count];
			int j = 0;
			for (int i = 0; i < order.Count; ++i)
			{
				int type = order[i];
				var sect = sections[type];
				var creator = (Func<BinaryPackage, IntPtr, T>)Creators[type];
				var ptr = sect.Pointer;
				for (int k = 0; k < sect.ElementsCount; k++)
				{
					resources[j++] = creator(this, (IntPtr)ptr);
					ptr += sect.ElementSize;
				}
			}
			return resources;
		}

		/// <summary>
		/// Children is the int array named by ChildrenIndicesIndex; the indices it holds are not
		/// resolved here.
		/// </summary>
		private static unsafe StateResource CreateStateResource(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (StateData*)pointer;
			var res = new StateResource
			{
				StateType = pData->StateType,
				Id = instance._strings[(int)pData->IdIndex],
				Children = instance._intArrays[(int)pData->ChildrenIndicesIndex]
			};
			return res;
		}

		/// <summary>
		/// Types and parameter indices are parallel arrays: entry i of ParameterTypesIndices picks
		/// how GetValue decodes entry i of ParameterIndices, so the second array needs at least as
		/// many entries as the first. Comparers is passed through as raw ints.
		/// </summary>
		private static unsafe RuleResource CreateParameterRuleResource(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (ParameterRuleData*)pointer;
			var types = instance._intArrays[(int)pData->ParameterTypesIndices];
			var pars = instance._intArrays[(int)pData->ParameterIndices];
			var values = new object[types.Length];
			for (int i = 0; i < types.Length; i++)
				values[i] = GetValue(instance, types[i], pars[i]);
			var res = new ParameterRuleResource
			{
				RuleType = pData->RuleData.RuleType,
				ParameterTypes = types,
				Parameters = values,
				Comparers = instance._intArrays[(int)pData->ComparersIndices]
			};
			return res;
		}

		/// <summary>
		/// Only the signal name is resolved; target states, target rules and parameter types stay
		/// as int arrays.
		/// </summary>
		private static unsafe SignalEventTranslatorResource CreateSignalEventTranslatorResource(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (SignalEventTranslatorData*)pointer;
			var res = new SignalEventTranslatorResource
			{
				SourceIndex = pData->SourceIndex,
				SignalName = instance._strings[(int)pData->SignalNameIndex],
				ParameterTypes = instance._intArrays[(int)pData->ParameterTypesIndices],
				TargetStates = instance._intArrays[(int)pData->TargetStatesIndices],
				TargetRules = instance._intArrays[(int)pData->TargetRulesIndices]
			};
			return res;
		}

		/// <summary>
		/// Property and method entries are reached indirectly, because the node type's int arrays
		/// hold positions in the PropertyData and MethodData tables. For example, property indices
		/// [5, 2] produce two PropertyTypeResource values from records 5 and 2, in that order. Node
		/// records later index into exactly that order through PropertiesIndices.
		/// </summary>
		private static unsafe NodeTypeResource CreateNodeTypeResource(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (NodeTypeData*)pointer;
			var pProperties = instance._propertyData;
			var pPropertyIndices = instance._intArrays[(int)pData->PropertiesIndicesIndex];
			var propertyTypes = new PropertyTypeResource[pPropertyIndices.Length];
			for (int i = 0; i < pPropertyIndices.Length; i++)
			{
				var property = pProperties + pPropertyIndices[i];
				propertyTypes[i] = new PropertyTypeResource
				{
					Name = instance._strings[(int)property->NameIndex],
					Type = property->ValueType
				};
			}
			var pMethods = instance._methodData;
			var pMethodIndices = instance._intArrays[(int)pData->MethodsIndicesIndex];
			var methodTypes = new MethodTypeResource[pMethodIndices.Length];
			for (int i = 0; i < pMethodIndices.Length; i++)
			{
				var method = pMethods + pMethodIndices[i];
				methodTypes[i] = new MethodTypeResource
				{
					Name = instance._strings[(int)method->NameIndex],
					ParameterTypes = instance._intArrays[(int)method->ValueTypesIndices]
				};
			}
			var res = new NodeTypeResource
			{
				Type = pData->NodeType,
				PropertyTypes = propertyTypes,
				MethodTypes = methodTypes
			};
			return res;
		}

		/// <summary>
		/// Output types and output node indices are two int arrays taken as they are.
		/// </summary>
		private static unsafe TextureOutputResource CreateTextureOutputResource(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (TextureOutputData*)pointer;
			var res = new TextureOutputResource
			{
				TargetRendererNodeIndex = pData->TargetRendererNodeIndex,
				OutputTypes = instance._intArrays[(int)pData->OutputTypeIndices],
				OutputNodeIndices = instance._intArrays[(int)pData->OutputNodeIndices]
			};
			return res;
		}

		private static unsafe EffectResource CreateEffectResource(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (EffectData*)pointer;
			var res = new EffectResource
			{
				Effects = instance._intArrays[(int)pData->EffectIndicesIndex],
				NodeIndex = pData->NodeIndex
			};
			return res;
		}

		/// <summary>
		/// Numeric fields are cast straight to the engine enums with no range checks; Enable is
		/// true for any nonzero value.
		/// </summary>
		private static unsafe Graphics.States.BlendDescription CreateBlendDescription(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (BlendData*)pointer;
			return new Graphics.States.BlendDescription
			{
				Enable = pData->Enable != 0,
				BlendFunction = (Graphics.States.BlendFunction)pData->BlendFunction,
				BlendAlphaFunction = (Graphics.States.BlendFunction)pData->BlendAlphaFunction,
				SourceBlendFactor = (Graphics.States.BlendFactor)pData->SourceBlendFactor,
				SourceAlphaBlendFactor = (Graphics.States.BlendFactor)pData->SourceAlphaBlendFactor,
				DestinationBlendFactor = (Graphics.States.BlendFactor)pData->DestinationBlendFactor,
				DestinationAlphaBlendFactor = (Graphics.States.BlendFactor)pData->DestinationAlphaBlendFactor,
				ColorWriteMask = (Graphics.States.ColorWriteMask)pData->ColorWriteMask
			};
		}

		private static unsafe Graphics.States.SamplerDescription CreateSamplerDescription(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (SamplerData*)pointer;
			return new Graphics.States.SamplerDescription
			{
				MinFilter = (Graphics.States.TextureFilter)pData->MinFilter,
				MagFilter = (Graphics.States.TextureFilter)pData->MagFilter,
				AddressModeU = (Graphics.States.TextureAddressMode)pData->AddressModeU,
				AddressModeV = (Graphics.States.TextureAddressMode)pData->AddressModeV
			};
		}

		/// <summary>
		/// Each flag is true for any value above zero, and both rectangles are read from the shared
		/// rectangle table even when the matching flag is off.
		/// </summary>
		private static unsafe Graphics.States.RasterizerContextDescription CreateRasterizerDescription(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (RasterizerData*)pointer;
			return new Graphics.States.RasterizerContextDescription
			{
				ScissorTestEnable = pData->ScissorTestEnable > 0,
				ViewPortEnable = pData->ViewPortEnable > 0,
				Scissor = instance._rectangles[pData->ScissorRectangleIndex],
				ViewPort = new Graphics.ViewPort(instance._rectangles[pData->ViewPortRectangleIndex])
			};
		}

		/// <summary>
		/// Reference and mask values are copied as stored; the compare function and the three
		/// stencil operations are plain enum casts.
		/// </summary>
		private static unsafe Graphics.States.StencilDescription CreateStencilDescription(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (StencilData*)pointer;
			return new Graphics.States.StencilDescription
			{
				Enable = pData->Enable != 0,
				ReferenceValue = pData->ReferenceValue,
				Mask = pData->Mask,
				WriteMask = pData->WriteMask,
				Function = (Graphics.CompareFunction)pData->Function,
				Fail = (Graphics.States.StencilOperation)pData->Fail,
				ZFail = (Graphics.States.StencilOperation)pData->ZFail,
				ZPass = (Graphics.States.StencilOperation)pData->ZPass
			};
		}

		/// <summary>
		/// Copies X, Y, Width and Height of the stored Rectangle into the RectangleF used as the
		/// parallel projection.
		/// </summary>
		private static unsafe Graphics.States.ProjectionDescription CreateProjectionDescription(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (ProjectionData*)pointer;
			var rect = instance._rectangles[pData->ProjectionRectangleIndex];
			return new Graphics.States.ProjectionDescription
			{
				ParallelProjection =
					new RectangleF(rect.X, rect.Y, rect.Width, rect.Height)
			};
		}

		/// <summary>
		/// Iterations and ChildIndex are copied without resolving the child.
		/// </summary>
		private static unsafe ActionResource CreateRepeatActionResource(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (RepeatActionData*)pointer;
			return new RepeatActionResource
			{
				ActionType = ResourceType.ACTION_REPEAT,
				Iterations = pData->Iterations,
				ChildIndex = pData->ChildIndex
			};
		}

		/// <summary>
		/// This record layout has no iteration field, so Iterations is fixed to 0, while
		/// CreateTimedActionResource2 reads it from its record; both produce ACTION_ONE_SHOT.
		/// </summary>
		private static unsafe ActionResource CreateTimedActionResource(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (TimedActionData*)pointer;
			return new TimedActionResource
			{
				ActionType = ResourceType.ACTION_ONE_SHOT,
				Duration = pData->Duration,
				ChildIndex = pData->ChildIndex,
				Iterations = 0
			};
		}
		private static unsafe ActionResource CreateTimedActionResource2(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (TimedActionData2*)pointer;
			return new TimedActionResource
			{
				ActionType = ResourceType.ACTION_ONE_SHOT,
				Duration = pData->Duration,
				ChildIndex = pData->ChildIndex,
				Iterations = pData->Iterations
			};
		}

		/// <summary>
		/// The record is a single int, read as the duration.
		/// </summary>
		private static unsafe ActionResource CreateEmptyActionResource(BinaryPackage instance, IntPtr pointer)
		{
			return new EmptyActionResource
			{
				ActionType = ResourceType.ACTION_EMPTY,
				Duration = *(int*)pointer
			};
		}

		/// <summary>
		/// Parameters are decoded pairwise, as for parameter rules: types[i] selects how values[i]
		/// is read. DoOnInterrupt is true for any nonzero value.
		/// </summary>
		private static unsafe ActionResource CreateMethodActionResource(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (MethodActionData*)pointer;
			var res = new MethodActionResource
			{
				ActionType = ResourceType.ACTION_METHOD,
				DoOnInterrupt = pData->DoOnInterrupt != 0
			};
			var types = instance._intArrays[(int)pData->ValueTypesIndices];
			var values = instance._intArrays[(int)pData->ValuesIndices];
			var parameters = new object[types.Length];
			for (int i = 0; i < types.Length; i++)
				parameters[i] = GetValue(instance, types[i], values[i]);
			res.ParameterTypes = types;
			res.Parameters = parameters;
			return res;
		}


		/// <summary>
		/// The record's first int is an index into _intArrays, and the child list is kept as
		/// indices.
		/// </summary>
		private static unsafe ActionResource CreateParallelActionResource(BinaryPackage instance, IntPtr pointer)
		{
			return new ActionContainerResource
			{
				ActionType = ResourceType.ACTION_PARALLEL,
				Children = instance._intArrays[*(int*)pointer]
			};
		}

		/// <summary>
		/// Same record layout as the parallel action; only ActionType differs.
		/// </summary>
		private static unsafe ActionResource CreateSequenceActionResource(BinaryPackage instance, IntPtr pointer)
		{
			return new ActionContainerResource
			{
				ActionType = ResourceType.ACTION_SEQUENCE,
				Children = instance._intArrays[*(int*)pointer]
			};
		}

		/// <summary>
		/// Value is decoded from whichever shared table the record's ValueType selects.
		/// </summary>
		private static unsafe ActionResource CreateDiscreteActionResource(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (DiscreteActionData*)pointer;
			return new DiscreteActionResource
			{
				ValueType = pData->ValueType,
				ActionType = ResourceType.ACTION_DISCRETE,
				Duration = pData->Duration,
				Value = GetValue(instance, pData->ValueType, pData->ValueIndex)
			};
		}

		/// <summary>
		/// Start and end share one ValueType and are therefore read from the same table.
		/// </summary>
		private static unsafe ActionResource CreateLinearInterpolateActionResource(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (LinearInterpolateActionData*)pointer;
			return new LinearInterpolateActionResource
			{
				ActionType = ResourceType.ACTION_LINEAR_INTERPOLATE,
				ValueType = pData->ValueType,
				Duration = pData->Duration,
				StartValue = GetValue(instance, pData->ValueType, pData->StartValueIndex),
				EndValue = GetValue(instance, pData->ValueType, pData->EndValueIndex)
			};
		}


		/// <summary>
		/// Extends the linear form with control points and time-function parameters. Control points
		/// are decoded with the action's ValueType, so all of them come from one table. Time
		/// parameters are int-array entries pointing into _ints, and their bits are read as floats
		/// in the same way GetValue handles VALUE_TYPE_FLOAT. For example, time parameter indices
		/// [3, 8] give two floats taken from cells 3 and 8.
		/// </summary>
		private static unsafe ActionResource CreateInterpolateActionResource(BinaryPackage instance, IntPtr pointer)
		{
			var pData = (InterpolateActionData*)pointer;
			var res = new InterpolateActionResource
			{
				ActionType = ResourceType.ACTION_INTERPOLATE,
				ValueType = pData->InterpolateData.ValueType,
				Duration = pData->InterpolateData.Duration,
				StartValue = GetValue(instance, pData->InterpolateData.ValueType, pData->InterpolateData.StartValueIndex),
				EndValue = GetValue(instance, pData->InterpolateData.ValueType, pData->InterpolateData.EndValueIndex),
				InterpolateType = pData->InterpolateType,
				TimeFunctionType = pData->TimeFunctionType
			};
			var controlPoints = instance._intArrays[(int)pData->ControlPointsIndicesIndex];
			var values = new object[controlPoints.Length];
			for (int i = 0; i < controlPoints.Length; i++)
				values[i] = GetValue(instance, res.ValueType, controlPoints[i]);
			var timeParameters = instance._intArrays[(int)pData->TimeFunctionParametersIndicesIndex];
			var timeValues = new float[timeParameters.Length];
			for (int i = 0; i < timeParameters.Length; i++)
				timeValues[i] = *(float*)(instance._ints + timeParameters[i]);
			res.ControlPoints = values;
			res.TimeFunctionParameters = timeValues;
			return res;
		}


		private static unsafe NodeResource CreateNodeResource(BinaryPackage instance, IntPtr pointer)
		{
			var res = new NodeResource();
			CopyFields(instance, res, (NodeData*)pointer);
			return res;
		}

		/// <summary>
		/// res is typed ContainerResource, so the container overload of CopyFields is chosen; if it
		/// were typed NodeResource, the plain overload would bind and Children would be skipped.
		/// </summary>
		private static unsafe NodeResource CreateContainerResource(BinaryPackage instance, IntPtr pointer)
		{
			var res = new ContainerResource();
			CopyFields(instance, res, (ContainerNodeData*)pointer);
			return res;
		}

		/// <summary>
		/// PropertiesIndices are positions in the node type's PropertyTypes, and ValuesIndices are
		/// the parallel value positions. For example, indices [2, 0] with valueIndices [7, 3]
		/// decode value 7 using PropertyTypes[2].Type and value 3 using PropertyTypes[0].Type. This
		/// needs _nodeTypeResource to be filled already.
		/// </summary>
		private static unsafe void CopyFields(BinaryPackage instance, NodeResource resource, NodeData* nodeData)
		{
			var indices = instance._intArrays[(int)nodeData->PropertiesIndicesIndex];
			var valueIndices = instance._intArrays[(int)nodeData->ValuesIndicesIndex];
			var type = resource.NodeType = instance._nodeTypeResource[nodeData->NodeTypeIndex];
			var propertyTypes = type.PropertyTypes;
			var values = resource.PropertiesValue = new object[indices.Length];
			resource.PropertiesIndices = indices;
			for (int i = 0; i < indices.Length; i++)
			{
				var propertyResource = propertyTypes[indices[i]];
				values[i] = GetValue(instance, propertyResource.Type, valueIndices[i]);
			}
		}

		/// <summary>
		/// Maps a value type code and an index to a boxed value from the shared tables. Long,
		/// float, color and bool all live in the int table: the index picks a 32-bit cell, which is
		/// returned as an int, reinterpreted as a float, read as the start of a Color, or compared
		/// with zero. Vectors, sizes, rectangles, float colors and strings use their own tables.
		/// Any other code throws NotSupportedException.
		/// </summary>
		private static unsafe object GetValue(BinaryPackage instance, int valueType, int valueIndex)
		{
			switch (valueType)
			{
				case ResourceType.VALUE_TYPE_LONG:
					return instance._ints[valueIndex];
				case ResourceType.VALUE_TYPE_FLOAT:
					return *(float*)(instance._ints + valueIndex);
				case ResourceType.VALUE_TYPE_VECTOR:
					return instance._vectors[valueIndex];
				case ResourceType.VALUE_TYPE_SIZE:
					return instance._size[valueIndex];
				case ResourceType.VALUE_TYPE_STRING:
					return instance._strings[valueIndex];
				case ResourceType.VALUE_TYPE_RECTANGLE:
					return instance._rectangles[valueIndex];
				case ResourceType.VALUE_TYPE_COLOR:
					return *(Color*)(instance._ints + valueIndex);
				case ResourceType.VALUE_TYPE_COLOR_F:
					return instance._colorsF[valueIndex];
				case ResourceType.VALUE_TYPE_BOOL:
					return *(instance._ints + valueIndex) != 0;
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// The container record is also read through a NodeData pointer, so its leading fields must
		/// match the NodeData layout.
		/// </summary>
		private static unsafe void CopyFields(BinaryPackage instance, ContainerResource resource, ContainerNodeData* container)
		{
			resource.Children = instance._intArrays[(int)container->ChildrenIndicesIndex];
			CopyFields(instance, resource, (NodeData*)container);
		}

		/// <summary>
		/// The first uint of every record is the string index of its name. The value stored is the
		/// record's own address, which the getters later cast back to the record struct.
		/// </summary>
		private unsafe Dictionary<string, IntPtr> ConstructNamePointerMap(UnsafeArray array)
		{
			byte* pData = array.Pointer;
			int count = array.ElementsCount;
			var dict = new Dictionary<string, IntPtr>(count);
			for (int i = 0; i < count; i++)
			{
				dict.Add(_strings[*(uint*)pData], new IntPtr(pData));
				pData += array.ElementSize;
			}
			return dict;
		}

		/// <summary>
		/// Copies the keys into an array in the dictionary's enumeration order, which is not
		/// specified to follow the section order.
		/// </summary>
		private static string[] GetEntriesNames(Dictionary<string, IntPtr> map)
		{
			var keys = map.Keys;
			var entryNames = new string[keys.Count];
			var i = 0;
			foreach (var key in map.Keys)
			{
				entryNames[i++] = key;
			}
			return entryNames;
		}

		/// <summary>
		/// Returns null for an unknown name, as every getter here does. Frames are copied by value
		/// out of the shared frame table, giving the resource its own array.
		/// </summary>
		private static unsafe object GetSpriteResource(string name, BinaryPackage package)
		{
			IntPtr pointer;
			if (package._spriteSheetsNamePointer.TryGetValue(name, out pointer))
			{
				var shit = (SpriteSheetData*)pointer;
				var indices = package._intArrays[(int)shit->FramesIndicesIndex];
				var framesSection = package._spriteFrames;
				var frames = new Sprite.SpriteFrameResource[indices.Length];
				for (int i = 0; i < indices.Length; i++)
				{
					frames[i] = framesSection[indices[i]];
				}
				return new Sprite.SpriteResource(package._strings[(int)shit->TextureNameIndex], frames);
			}
			return null;
		}

		/// <summary>
		/// Builds glyph copies, a kerning map and an optional sub-glyph grid for one named font.
		/// </summary>
		private static unsafe object GetGlyphMapResource(string name, BinaryPackage package)
		{
			IntPtr pointer;
			if (package._glyphMapsNamePointer.TryGetValue(name, out pointer))
			{
				var glyphMapData = (GlyphMapData*)pointer;
				var glyphIndices = package._intArrays[(int)glyphMapData->GlyphsIndicesIndex];
				var pKerningIndices = package._intArrays[(int)glyphMapData->KerningsIndicesIndex];
				var glyphsSection = package._glyphs;
				var glyphs = new BitmapFont.GlyphResource[glyphIndices.Length];
				for (int i = 0; i < glyphIndices.Length; i++)
				{
					glyphs[i] = glyphsSection[glyphIndices[i]];
				}
				// Kerning data is a flat list of triples: the first two values are packed into a
				// uint key and the third becomes its value. For example, 65, 86, -2 gives key (65
				// << 16) | 86 = 4259926 mapped to -2. A repeated key makes Add throw.
				var kerningMap = new Dictionary<uint, int>(pKerningIndices.Length / 3);
				for (int i = 0; i < pKerningIndices.Length; i += 3)
				{
					kerningMap.Add((uint)((pKerningIndices[i] << 16) | pKerningIndices[i + 1]), pKerningIndices[i + 2]);
				}

				BitmapFont.SubGlyphResource[,] subGlyphResources;
				// The sub-glyph entry is looked up under the same name as the font and is
				// optional; pointer is reused for this second lookup.
				if (package._subGlyphsNamePointer.TryGetValue(name, out pointer))
				{
					var pData1 = (SubGlyphMapData*)pointer;
					var layers = package._intArrays[(int)pData1->LayersIndicesIndex];
					// The grid has one row per layer and one column per glyph. Each layer's index
					// list fills its row from column 0, so a list longer than the glyph count
					// throws IndexOutOfRangeException and a shorter one leaves default cells.
					subGlyphResources = new BitmapFont.SubGlyphResource[layers.Length, glyphIndices.Length];
					var subGlyphs = package._subFlyphs;
					for (int i = 0; i < layers.Length; i++)
					{
						var indices = package._intArrays[layers[i]];
						for (int j = 0; j < indices.Length; j++)
						{
							subGlyphResources[i, j] = subGlyphs[indices[j]];
						}
					}
				}
				else
				{
					// A font without sub-glyphs gets an empty 0 by 0 grid rather than null.
					subGlyphResources = new BitmapFont.SubGlyphResource[0, 0];
				}
				var res = new BitmapFont.BitmapFontResource(package._strings[(int)glyphMapData->TextureNameIndex], glyphs, subGlyphResources, kerningMap, glyphMapData->BaseLine, glyphMapData->LineHeight);
				return res;
			}
			return null;
		}

		/// <summary>
		/// Assembles a scene from the package-wide tables plus per-scene index lists. The record's
		/// IndicesArrayIndex names an int array whose slots, addressed by ResourceSectionType
		/// values, each hold another _intArrays index. Tables are assigned by reference, so every
		/// scene built from this package shares the same arrays and unsafe wrappers.
		/// </summary>
		private static unsafe object GetSceneV3Resource(string name, BinaryPackage package)
		{
			IntPtr pointer;
			if (package._sceneV3NamePointer.TryGetValue(name, out pointer))
			{
				var pData = (SceneData2*)pointer;
				var res = new SceneV3Resource();
				var indices = package._intArrays[(int)pData->IndicesArrayIndex];
				res.NodeTypes = package._nodeTypeResource;
				res.Strings = package._strings;
				res.Nodes = package._nodeResources;
				// For example, if the NodeIndices slot holds 12, NodesIndices becomes
				// _intArrays[12], the list read for this scene's nodes.
				res.NodesIndices = package._intArrays[indices[(int)ResourceSectionType.NodeIndices]];
				res.Outputs = package._outputResources;
				res.OutputsIndices = package._intArrays[indices[(int)ResourceSectionType.OutputIndices]];
				res.Actions = package._actionResources;
				res.ActionIndices = package._intArrays[indices[(int)ResourceSectionType.ActionIndices]];
				res.Connections = package._connectionResources;
				res.ConnectionIndices = package._intArrays[indices[(int)ResourceSectionType.ActionConnectionIndices]];
				res.States = package._stateResources;
				res.StatesIndices = package._intArrays[indices[(int)ResourceSectionType.StateIndices]];
				res.StateBindings = package._stateBindingResources;
				res.StateBindingsIndices = package._intArrays[indices[(int)ResourceSectionType.StateBindingIndices]];
				res.OnEnterConnections = package._onEnterConnectionResources;
				res.OnEnterConnectionIndices = package._intArrays[indices[(int)ResourceSectionType.OnEnterConnectionIndices]];
				res.OnTransitionConnections = package._onTransitionConnectionResources;
				res.OnTransitionConnectionIndices = package._intArrays[indices[(int)ResourceSectionType.OnTransitionConnectionIndices]];
				res.ActionBindings = package._actionBindingResources;
				res.ActionBindingIndices = package._intArrays[indices[(int)ResourceSectionType.ActionBindingIndices]];
				res.Transitions = package._transitionResources;
				res.TransitionIndices = package._intArrays[indices[(int)ResourceSectionType.TransitionIndices]];
				res.Rules = package._ruleResources;
				res.RulesIndices = package._intArrays[indices[(int)ResourceSectionType.RuleIndices]];
				res.NodeSignalTranslators = package._nodeSignalTranslatorResources;
				res.NodeSignalTranslatorIndices = package._intArrays[indices[(int)ResourceSectionType.NodeSignalTranslatorIndices]];
				res.StateSignalTranslators = package._stateSignalTranslatorResources;
				res.StateSignalTranslatorIndices = package._intArrays[indices[(int)ResourceSectionType.StateSignalTranslatorIndices]];

				res.BlendDescriptions = package._blendDescriptions;
				res.BlendIndices = package._intArrays[(int)indices[(int)ResourceSectionType.BlendIndices]];
				res.BlendStateBindingResources = package._blendStateBindingResources;
				res.BlendBindingIndices = package._intArrays[indices[(int)ResourceSectionType.BlendBindingIndices]];

				res.SamplerDescriptions = package._samplerDescriptions;
				res.SamplerIndices = package._intArrays[indices[(int)ResourceSectionType.SamplerIndices]];
				res.SamplerStateBindingResources = package._samplerStateBindingResources;
				res.SamplerBindingIndices = package._intArrays[indices[(int)ResourceSectionType.SamplerBindingIndices]];

				res.RasterizerContextDescriptions = package._rasterizerDescriptions;
				res.RasterizerIndices = package._intArrays[indices[(int)ResourceSectionType.RasterizerIndices]];
				res.RasterizerStateBindingResources = package._rasterizerStateBindingResources;
				res.RasterizerBindingIndices = package._intArrays[indices[(int)ResourceSectionType.RasterizerBindingIndices]];

				res.StencilDescriptions = package._stencilDescriptions;
				res.StencilIndices = package._intArrays[indices[(int)ResourceSectionType.StencilIndices]];
				res.StencilStateBindingResources = package._stencilStateBindingResources;
				res.StencilBindingIndices = package._intArrays[indices[(int)ResourceSectionType.StencilBindingIndices]];

				res.ProjectionDescriptions = package._projectionDescriptions;
				res.ProjectionIndices = package._intArrays[indices[(int)ResourceSectionType.ProjectionIndices]];
				res.ProjectionStateBindingResources = package._projectionStateBindingResources;
				res.ProjectionBindingIndices = package._intArrays[indices[(int)ResourceSectionType.ProjectionBindingIndices]];

				res.EffectResources = package._effectResources;
				res.EffectIndices = package._intArrays[indices[(int)ResourceSectionType.EffectIndices]];

				res.ParentModelBindingResources = package._parentModelBindingResources;
				res.ParentModelBindingIndices = package._intArrays[indices[(int)ResourceSectionType.ParentModelBindingIndices]];
				res.LightNodeBindingResources = package._lightNodeBindingResources;
				res.LightNodeBindingIndices = package._intArrays[indices[(int)ResourceSectionType.LightNodeBindingIndices]];

				// Later slots are read only when the index array is long enough. More than 26
				// entries adds layout bindings, more than 28 also adds light map bindings, and
				// shorter arrays leave those properties untouched on the new object.
				if (indices.Length > 26)
				{
					res.LayoutElementBindingResources = package._layoutElementBindingResources;
					res.LayoutElementBindingIndices = package._intArrays[indices[(int)ResourceSectionType.LayoutElementBindingIndices]];
					res.LayoutContentBindingResources = package._layoutContentBindingResources;
					res.LayoutContentBindingIndices = package._intArrays[indices[(int)ResourceSectionType.LayoutContentBindingIndices]];
					if (indices.Length > 28)
					{
						res.LightMapNodeBindingResources = package._lightMapNodeBindingResources;
						res.LightMapNodeBindingIndices = package._intArrays[indices[(int)ResourceSectionType.LightMapNodeBindingIndices]];
					}
				}

				return res;
			}
			return null;
		}

		/// <summary>
		/// Same layout and sharing as GetSceneV3Resource, but parent model and light map bindings
		/// are not read; layout slots are read only when the index array has more than 26 entries.
		/// </summary>
		private static unsafe object GetSceneV2Resource(string name, BinaryPackage package)
		{
			IntPtr pointer;
			if (package._sceneV2NamePointer.TryGetValue(name, out pointer))
			{
				var pData = (SceneData2*)pointer;
				var res = new SceneV2Resource();
				var indices = package._intArrays[(int)pData->IndicesArrayIndex];
				res.NodeTypes = package._nodeTypeResource;
				res.Strings = package._strings;
				res.Nodes = package._nodeResources;
				res.NodesIndices = package._intArrays[indices[(int)ResourceSectionType.NodeIndices]];
				res.Outputs = package._outputResources;
				res.OutputsIndices = package._intArrays[indices[(int)ResourceSectionType.OutputIndices]];
				res.Actions = package._actionResources;
				res.ActionIndices = package._intArrays[indices[(int)ResourceSectionType.ActionIndices]];
				res.Connections = package._connectionResources;
				res.ConnectionIndices = package._intArrays[indices[(int)ResourceSectionType.ActionConnectionIndices]];
				res.States = package._stateResources;
				res.StatesIndices = package._intArrays[indices[(int)ResourceSectionType.StateIndices]];
				res.StateBindings = package._stateBindingResources;
				res.StateBindingsIndices = package._intArrays[indices[(int)ResourceSectionType.StateBindingIndices]];
				res.OnEnterConnections = package._onEnterConnectionResources;
				res.OnEnterConnectionIndices = package._intArrays[indices[(int)ResourceSectionType.OnEnterConnectionIndices]];
				res.OnTransitionConnections = package._onTransitionConnectionResources;
				res.OnTransitionConnectionIndices = package._intArrays[indices[(int)ResourceSectionType.OnTransitionConnectionIndices]];
				res.ActionBindings = package._actionBindingResources;
				res.ActionBindingIndices = package._intArrays[indices[(int)ResourceSectionType.ActionBindingIndices]];
				res.Transitions = package._transitionResources;
				res.TransitionIndices = package._intArrays[indices[(int)ResourceSectionType.TransitionIndices]];
				res.Rules = package._ruleResources;
				res.RulesIndices = package._intArrays[indices[(int)ResourceSectionType.RuleIndices]];
				res.NodeSignalTranslators = package._nodeSignalTranslatorResources;
				res.NodeSignalTranslatorIndices = package._intArrays[indices[(int)ResourceSectionType.NodeSignalTranslatorIndices]];
				res.StateSignalTranslators = package._stateSignalTranslatorResources;
				res.StateSignalTranslatorIndices = package._intArrays[indices[(int)ResourceSectionType.StateSignalTranslatorIndices]];

				res.BlendDescriptions = package._blendDescriptions;
				res.BlendIndices = package._intArrays[(int)indices[(int)ResourceSectionType.BlendIndices]];
				res.BlendStateBindingResources = package._blendStateBindingResources;
				res.BlendBindingIndices = package._intArrays[indices[(int)ResourceSectionType.BlendBindingIndices]];

				res.SamplerDescriptions = package._samplerDescriptions;
				res.SamplerIndices = package._intArrays[indices[(int)ResourceSectionType.SamplerIndices]];
				res.SamplerStateBindingResources = package._samplerStateBindingResources;
				res.SamplerBindingIndices = package._intArrays[indices[(int)ResourceSectionType.SamplerBindingIndices]];

				res.RasterizerContextDescriptions = package._rasterizerDescriptions;
				res.RasterizerIndices = package._intArrays[indices[(int)ResourceSectionType.RasterizerIndices]];
				res.RasterizerStateBindingResources = package._rasterizerStateBindingResources;
				res.RasterizerBindingIndices = package._intArrays[indices[(int)ResourceSectionType.RasterizerBindingIndices]];

				res.StencilDescriptions = package._stencilDescriptions;
				res.StencilIndices = package._intArrays[indices[(int)ResourceSectionType.StencilIndices]];
				res.StencilStateBindingResources = package._stencilStateBindingResources;
				res.StencilBindingIndices = package._intArrays[indices[(int)ResourceSectionType.StencilBindingIndices]];

				res.ProjectionDescriptions = package._projectionDescriptions;
				res.ProjectionIndices = package._intArrays[indices[(int)ResourceSectionType.ProjectionIndices]];
				res.ProjectionStateBindingResources = package._projectionStateBindingResources;
				res.ProjectionBindingIndices = package._intArrays[indices[(int)ResourceSectionType.ProjectionBindingIndices]];

				res.EffectResources = package._effectResources;
				res.EffectIndices = package._intArrays[indices[(int)ResourceSectionType.EffectIndices]];
				res.LightNodeBindingResources = package._lightNodeBindingResources;
				res.LightNodeBindingIndices = package._intArrays[indices[(int)ResourceSectionType.LightNodeBindingIndices]];

				if (indices.Length > 26)
				{
					res.LayoutElementBindingResources = package._layoutElementBindingResources;
					res.LayoutElementBindingIndices = package._intArrays[indices[(int)ResourceSectionType.LayoutElementBindingIndices]];
					res.LayoutContentBindingResources = package._layoutContentBindingResources;
					res.LayoutContentBindingIndices = package._intArrays[indices[(int)ResourceSectionType.LayoutContentBindingIndices]];
				}

				return res;
			}
			return null;
		}

		/// <summary>
		/// Each layer index points into the ParticleLayerData table. The layer's emitter is copied
		/// from the emitter table, its sprite and color mask names come from _strings, and
		/// capacity, flags and the birth and death indices are passed through.
		/// </summary>
		private static unsafe object GetParticlesResource(string name, BinaryPackage package)
		{
			IntPtr pointer;
			if (package._particlesNamePointer.TryGetValue(name, out pointer))
			{
				var pData = (ParticlesData*)pointer;
				var layerIndices = package._intArrays[(int)pData->LayersIndicesIndex];
				var layer = new Particles.ParticleLayerResource[layerIndices.Length];
				for (int i = 0; i < layerIndices.Length; i++)
				{
					var data = package._particleLayerData + layerIndices[i];
					layer[i] = new Particles.ParticleLayerResource(package._emitterResource[data->EmitterIndex],
						data->Capacity, (Evtero.Particles.Emotion.ParticlesFlags)data->ParticlesFlags,
						package._strings[(int)data->SpriteNameIndex],
						package._strings[(int)data->ColorMaskNameIndex], data->BirthIndex, data->DeathIndex);
				}
				return new Particles.ParticlesResource(layer);
			}
			return null;
		}

		/// <summary>
		/// Uses two-level lists: the sheet's array lists one int array per line, and each line's
		/// array holds pairs of a vector index and an int-table index for the color. For example,
		/// [4, 10, 5, 11] gives two points, vector 4 with the Color read at cell 10 and vector 5
		/// with the Color at cell 11. An odd last entry is dropped by the Length / 2 division.
		/// </summary>
		private static unsafe object GetPolylineResource(string name, BinaryPackage package)
		{
			IntPtr pointer;
			if (package._polylineNamePointer.TryGetValue(name, out pointer))
			{
				var pData = (PolylineData*)pointer;
				var polylineIndices = package._intArrays[(int)pData->LinesIndicesIndex];
				var lines = new Graphics.PolylineData[polylineIndices.Length];
				for (int i = 0; i < lines.Length; i++)
				{
					var lineIndices = package._intArrays[polylineIndices[i]];
					var line = new Graphics.PolylineDataItem[lineIndices.Length / 2];
					// k walks the pair list two entries per point, while j counts points.
					for (int j = 0, k = 0; j < line.Length; j++)
					{
						var vector = package._vectors[lineIndices[k++]];
						var color = *(Color*)(package._ints + lineIndices[k++]);
						line[j] = new Graphics.PolylineDataItem(vector, color);
					}
					lines[i] = new Graphics.PolylineData(line);
				}
				return new Graphics.PolylineSheet(lines);
			}
			return null;
		}

		private static unsafe object GetMeshResource(string name, BinaryPackage package)
		{
			IntPtr pointer;
			if (package._meshNamePointer.TryGetValue(name, out pointer))
			{
				var pData = (MeshData*)pointer;
				return CreateMesh(package, pData);
			}
			return null;
		}

		/// <summary>
		/// Reads the same MeshData records as GetMeshResource and only adds the texture name.
		/// </summary>
		private static unsafe object GetTexturedMeshResource(string name, BinaryPackage package)
		{
			IntPtr pointer;
			if (package._meshNamePointer.TryGetValue(name, out pointer))
			{
				var pData = (MeshData*)pointer;
				return new Mesh.TexturedMeshResource(package._strings[(int)pData->TextureNameIndex], CreateMesh(package, pData));
			}
			return null;
		}

		/// <summary>
		/// Vertices are copied by value out of the shared vertex table by index. The primitive
		/// index list is turned into a managed array with ToArray, and position and UV frames come
		/// from GetMeshFrames.
		/// </summary>
		private static unsafe Graphics.Mesh CreateMesh(BinaryPackage package, MeshData* data)
		{
			var indices = package._intArrays[(int)data->VertexIndicesIndex];
			var vertices = new Graphics.MeshVertex[indices.Length];
			for (int i = 0; i < indices.Length; i++)
			{
				vertices[i] = package._meshVertex[indices[i]];
			}
			var positionFrames = GetMeshFrames(package, data->PositionFramesIndicesIndex);
			var uvFrames = GetMeshFrames(package, data->UvFramesIndicesIndex);
			var mesh = new Graphics.Mesh((Graphics.PrimitiveType)data->PrimitiveType,
				package._intArrays[(int)data->IndicesIndex].ToArray(), vertices, positionFrames, uvFrames);
			return mesh;
		}

		private static unsafe object GetSkinnedMeshResource(string name, BinaryPackage package)
		{
			IntPtr pointer;
			if (package._skinnedMeshNamePointer.TryGetValue(name, out pointer))
			{
				var pData = (SkinnedMeshData*)pointer;
				return CreateSkinnedMesh(package, pData);
			}
			return null;
		}

		private static unsafe object GetTexturedSkinnedMeshResource(string name, BinaryPackage package)
		{
			IntPtr pointer;
			if (package._skinnedMeshNamePointer.TryGetValue(name, out pointer))
			{
				var pData = (SkinnedMeshData*)pointer;
				return new SkinnedMesh.TexturedSkinnedMeshResource(package._strings[(int)pData->TextureNameIndex], CreateSkinnedMesh(package, pData));
			}
			return null;
		}

		/// <summary>
		/// Like CreateMesh, plus a bone table copied the same way and passed to SkinnedMesh
		/// alongside the vertices.
		/// </summary>
		private static unsafe Graphics.SkinnedMesh CreateSkinnedMesh(BinaryPackage package, SkinnedMeshData* data)
		{
			var indices = package._intArrays[(int)data->SkinnedVertexIndicesIndex];
			var vertices = new Graphics.SkinnedVertex[indices.Length];
			for (int i = 0; i < indices.Length; i++)
			{
				vertices[i] = package._skinnedVertex[indices[i]];
			}
			var boneIndices = package._intArrays[(int)data->BoneVertexIndicesIndex];
			var bones = new Graphics.BoneVertex[boneIndices.Length];
			for (int i = 0; i < boneIndices.Length; i++)
			{
				bones[i] = package._boneVertex[boneIndices[i]];
			}
			var positionFrames = GetMeshFrames(package, data->PositionFramesIndicesIndex);
			var uvFrames = GetMeshFrames(package, data->UvFramesIndicesIndex);
			var mesh = new Graphics.SkinnedMesh((Graphics.PrimitiveType)data->PrimitiveType,
				package._intArrays[(int)data->IndicesIndex].ToArray(), vertices, bones, positionFrames, uvFrames);
			return mesh;
		}

		/// <summary>
		/// Uses two levels of indirection: the outer int array lists one int array per frame, and
		/// each of those lists vector indices. For example, outer [7, 9] with _intArrays[7] = [0,
		/// 1, 2] gives frame 0 from vectors 0, 1 and 2, and frame 1 from _intArrays[9]. An empty
		/// outer list gives zero frames, not null.
		/// </summary>
		private static unsafe Vector2D[][] GetMeshFrames(BinaryPackage package, uint framesIndicesIndex)
		{
			var frameIndices = package._intArrays[(int)framesIndicesIndex];
			var frames = new Vector2D[frameIndices.Length][];
			for (int j = 0; j < frameIndices.Length; j++)
			{
				var indices = package._intArrays[frameIndices[j]];
				var positionFrame = new Vector2D[indices.Length];
				for (int k = 0; k < indices.Length; k++)
				{
					positionFrame[k] = package._vectors[indices[k]];
				}
				frames[j] = positionFrame;
			}
			return frames;
		}

		/// <summary>
		/// Asks BoundedInputStream for Size bytes starting at the package's base data offset plus
		/// the descriptor offset; for example, base 4096 and Offset 100 start at byte 4196. It is
		/// built over the package's own stream, which Dispose closes.
		/// </summary>
		private static unsafe Stream GetStream(string name, BinaryPackage package)
		{
			IntPtr pointer;
			if (package._dataDescrNamePointer.TryGetValue(name, out pointer))
			{
				var pDescr = (DataDecription*)pointer;
				return new Utils.BoundedInputStream(package._stream,
					package._baseRawDataOffset + pDescr->Offset, pDescr->Size);
			}
			return null;
		}

		/// <summary>
		/// Looks the getter up by the exact requested Type, so a base class or interface finds
		/// nothing; an unknown type and an unknown name both return null.
		/// </summary>
		public override object ReadResource(Type type, string name)
		{
			Func<string, BinaryPackage, object> func;
			Funcs.TryGetValue(type, out func);
			return func != null ? func(name, this) : null;
		}

		/// <summary>
		/// Returns null for a type that has no name map, and an empty array when the matching
		/// section has no entries.
		/// </summary>
		public override string[] GetEntries(Type type)
		{
			Func<BinaryPackage, string[]> func;
			GetNameFuncs.TryGetValue(type, out func);
			return func != null ? func(this) : null;
		}

		/// <summary>
		/// Only managed disposal does anything: the package file is disposed first, then the stream
		/// it was read from, if one was given.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_file.Dispose();
				if (_stream != null)
					_stream.Dispose();
			}
		}
	}
}
