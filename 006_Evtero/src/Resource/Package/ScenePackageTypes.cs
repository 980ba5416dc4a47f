/*
 * Fixed-layout records for a scene package. Those marked sequential with 4-byte packing have sizes
 * and field offsets that follow declaration order with no padding; for example MeshData's seven
 * 4-byte fields make 28 bytes. Most fields are 32-bit integers named as indices, and most records
 * make them readonly with no constructor, so code cannot assign them after creation. Some records
 * nest another at offset 0, so a pointer to the outer record also reads as the inner one.
 * Reordering, adding or retyping a field moves every later offset and changes the record size.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Utils;
using Evtero.Resource.CommonJson;

namespace Evtero.Resource.Package
{
  /// <summary>
  /// Has no explicit layout attribute and holds a raw byte pointer. Reading Pointer needs an unsafe
  /// context, and the pointer does not keep the memory it points to alive or pinned.
  /// </summary>
  public struct UnsafeArray
  {
    public unsafe byte* Pointer;
    public int ElementsCount;
    public int ElementSize;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct ActionBindingData
  {
    public readonly uint NodeIndex;
    public readonly uint NameIndex;
    public readonly uint ActionIndex;
  }

  /// <summary>
  /// Same 12-byte shape as ActionBindingData; the PropertyType property adds no storage.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct ActionConnectionData
  {
    public readonly uint NodeIndex;
    public readonly uint ActionIndex;
    public readonly uint MemberIndex;

    /// <summary>
    /// The 12-byte record stores no property type, so it is never the unset MaxValue: always 0.
    /// </summary>
    public uint PropertyType
    {
      get { return 0; }
    }
  }

  /// <summary>
  /// Count and Offset are signed ints, 8 bytes in all; StringData has the same layout.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct ArrayData
  {
    public readonly int Count;
    public readonly int Offset;
  }

  /// <summary>
  /// Eight single-byte fields with no padding, 8 bytes in all. Unlike most records here, its fields
  /// are writable.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct BlendData
  {
    public byte Enable;
    public byte BlendFunction;
    public byte BlendAlphaFunction;
    public byte SourceBlendFactor;
    public byte SourceAlphaBlendFactor;
    public byte DestinationBlendFactor;
    public byte DestinationAlphaBlendFactor;
    public byte ColorWriteMask;
  }

  /// <summary>
  /// Embeds the 12-byte NodeData first, so ChildrenIndicesIndex sits at offset 12 and the record is
  /// 16 bytes.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct ContainerNodeData
  {
    public readonly NodeData NodeData;
    public readonly uint ChildrenIndicesIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct DataDecription
  {
    public readonly uint NameIndex;
    public readonly uint Size;
    public readonly uint Offset;
  }

  /// <summary>
  /// Three signed ints, 12 bytes. Duration is a signed int here, as in every action record that has
  /// one.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct DiscreteActionData
  {
    public readonly int ValueType;
    public readonly int ValueIndex;
    public readonly int Duration;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct EffectData
  {
    public readonly uint EffectIndicesIndex;
    public readonly uint NodeIndex;
  }

  /// <summary>
  /// Three uints, 12 bytes. The fields are plain integers, so any byte-order handling of FourCC,
  /// Length or Crc32 is left to whatever reads them.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct FileHeader
  {
    public readonly uint FourCC;
    public readonly uint Length;
    public readonly uint Crc32;
  }

  /// <summary>
  /// 24 bytes. LineHeight and BaseLine are the only signed fields and can hold negative values.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct GlyphMapData
  {
    public readonly uint NameIndex;
    public readonly int LineHeight;
    public readonly int BaseLine;
    public readonly uint TextureNameIndex;
    public readonly uint GlyphsIndicesIndex;
    public readonly uint KerningsIndicesIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct GpuStateBindingData
  {
    public readonly uint StateIndex;
    public readonly uint NodeIndex;
  }

  /// <summary>
  /// Starts with the 16-byte LinearInterpolateActionData, so the same pointer reads either record;
  /// the four extra fields make 32 bytes.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct InterpolateActionData
  {
    public readonly LinearInterpolateActionData InterpolateData;
    public readonly int InterpolateType;
    public readonly uint ControlPointsIndicesIndex;
    public readonly int TimeFunctionType;
    public readonly uint TimeFunctionParametersIndicesIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct LayoutContentBindingData
  {
    public readonly uint LayoutElementNodeIndex;
    public readonly uint LayoutContentNodeIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct LayoutElementBindingData
  {
    public readonly uint LayoutGroupNodeIndex;
    public readonly uint LayoutElementNodeIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct LightMapNodeBindingData
  {
    public readonly uint LightTransformNodeIndex;
    public readonly uint LightMapRenderTransformNodeIndex;
    public readonly uint LightMapNodeIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct LightNodeBindingData
  {
    public readonly uint LightTransformNodeIndex;
    public readonly uint LightModelNodeIndex;
  }

  /// <summary>
  /// ValueType sits first here, as in DiscreteActionData, so both records have it at offset 0.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct LinearInterpolateActionData
  {
    public readonly int ValueType;
    public readonly int StartValueIndex;
    public readonly int EndValueIndex;
    public readonly int Duration;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct MeshData
  {
    public readonly uint NameIndex;
    public readonly uint TextureNameIndex;
    public readonly int PrimitiveType;
    public readonly uint IndicesIndex;
    public readonly uint VertexIndicesIndex;
    public readonly uint PositionFramesIndicesIndex;
    public readonly uint UvFramesIndicesIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct MethodActionData
  {
    public readonly int DoOnInterrupt;
    public readonly uint ValueTypesIndices;
    public readonly uint ValuesIndices;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct MethodData
  {
    public readonly uint NameIndex;
    public readonly uint ValueTypesIndices;
  }

  /// <summary>
  /// 12 bytes. NodeTypeIndex is signed while the other two fields are unsigned, and
  /// ContainerNodeData embeds this whole record at its start.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct NodeData
  {
    public readonly int NodeTypeIndex;
    public readonly uint PropertiesIndicesIndex;
    public readonly uint ValuesIndicesIndex;
  }

  /// <summary>
  /// Same 12-byte shape as NodeData, with a signed first field.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct NodeTypeData
  {
    public readonly int NodeType;
    public readonly uint PropertiesIndicesIndex;
    public readonly uint MethodsIndicesIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct OnEnterConnectionData
  {
    public readonly uint StateIndex;
    public readonly uint ActionIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct OnTransitionConnectionData
  {
    public readonly uint TransitionIndex;
    public readonly uint ActionIndex;
  }

  /// <summary>
  /// RuleData fills the first 4 bytes, so RuleType is at offset 0 and a pointer here also reads as
  /// RuleData; 16 bytes in all.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct ParameterRuleData
  {
    public readonly RuleData RuleData;
    public readonly uint ParameterTypesIndices;
    public readonly uint ParameterIndices;
    public readonly uint ComparersIndices;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct ParentModelBindingData
  {
    public readonly uint ParentModelNodeIndex;
    public readonly uint NodeIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct ParticlesData
  {
    public readonly uint NameIndex;
    public readonly uint LayersIndicesIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct PolylineData
  {
    public readonly uint NameIndex;
    public readonly uint LinesIndicesIndex;
  }

  /// <summary>
  /// A single writable uint, 4 bytes. Together with BlendData, RasterizerData, SamplerData and
  /// StencilData, it is one of the five packed records here whose fields are not readonly.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct ProjectionData
  {
    public uint ProjectionRectangleIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct PropertyData
  {
    public readonly uint NameIndex;
    public readonly int ValueType;
  }

  /// <summary>
  /// Two uints followed by two ushorts, 12 bytes with no padding; the fields are writable.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct RasterizerData
  {
    public uint ScissorRectangleIndex;
    public uint ViewPortRectangleIndex;
    public ushort ScissorTestEnable;
    public ushort ViewPortEnable;
  }

  /// <summary>
  /// Same 8-byte shape as TimedActionData, with Iterations where that record holds Duration.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct RepeatActionData
  {
    public readonly int Iterations;
    public readonly uint ChildIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct RuleData
  {
    public readonly int RuleType;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct SamplerData
  {
    public byte MinFilter;
    public byte MagFilter;
    public byte AddressModeU;
    public byte AddressModeV;
  }

  /// <summary>
  /// 8 bytes. The constants below take no space in the record and run from 0 through 28 with no
  /// gaps or repeats, 29 values.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct SceneData2
  {
    public readonly uint NameIndex;
    public readonly uint IndicesArrayIndex;

    public const uint NodeIndices = 0;
    public const uint OutputsIndicies = 1;
    public const uint ActionIndicies = 2;
    public const uint ConnectionIndicies = 3;
    public const uint NodeSignalTranslatorIndices = 4;
    public const uint StateSignalTranslatorIndices = 5;
    public const uint RulesIndices = 6;
    public const uint StatesIndices = 7;
    public const uint StatesBindingIndices = 8;
    public const uint OnEnterConnectionIndices = 9;
    public const uint TransitionsIndices = 10;
    public const uint BlendIndices = 11;
    public const uint SamplerIndices = 12;
    public const uint RasterizerIndices = 13;
    public const uint StencilIndices = 14;
    public const uint ProjectionIndices = 15;
    public const uint BlendStateBindingIndices = 16;
    public const uint SamplerStateBindingIndices = 17;
    public const uint RasterizerStateBindingIndices = 18;
    public const uint StencilStateBindingIndices = 19;
    public const uint ProjectionStateBindingIndices = 20;
    public const uint EffectIndices = 21;
    public const uint ActionBindingIndices = 22;
    public const uint OnTransitionConnectionIndices = 23;
    public const uint ParentModelBindingIndices = 24;
    public const uint LightNodeBindingIndices = 25;
    public const uint LayoutElementBindingIndices = 26;
    public const uint LayoutContentBindingIndices = 27;
    public const uint LightMapNodeBindingIndices = 28;
  }

  /// <summary>
  /// Four uints, 16 bytes; ZlibCompressed is a constant and adds nothing to that size.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct SectionHeader
  {
    public const uint ZlibCompressed = 1;

    public readonly uint SectionsCount;
    public readonly uint SectionsSize;
    public readonly uint UncompressedSize;
    public readonly uint Flags;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct SignalEventTranslatorData
  {
    public readonly uint SourceIndex;
    public readonly uint SignalNameIndex;
    public readonly uint ParameterTypesIndices;
    public readonly uint TargetStatesIndices;
    public readonly uint TargetRulesIndices;
  }

  /// <summary>
  /// 32 bytes. The first four fields match MeshData, but the extra BoneVertexIndicesIndex pushes
  /// PositionFramesIndicesIndex to offset 24 and UvFramesIndicesIndex to offset 28, four bytes past
  /// their MeshData offsets.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct SkinnedMeshData
  {
    public readonly uint NameIndex;
    public readonly uint TextureNameIndex;
    public readonly int PrimitiveType;
    public readonly uint IndicesIndex;
    public readonly uint SkinnedVertexIndicesIndex;
    public readonly uint BoneVertexIndicesIndex;
    public readonly uint PositionFramesIndicesIndex;
    public readonly uint UvFramesIndicesIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct SpriteSheetData
  {
    public readonly uint NameIndex;
    public readonly uint TextureNameIndex;
    public readonly uint FramesIndicesIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct StateBindingData
  {
    public readonly uint NodeIndex;
    public readonly uint StateIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct StateData
  {
    public readonly int StateType;
    public readonly uint IdIndex;
    public readonly uint ChildrenIndicesIndex;
  }

  /// <summary>
  /// Four 4-byte fields followed by four bytes, 20 bytes in all. ReferenceValue is signed while
  /// Mask and WriteMask are unsigned, and every field is writable.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct StencilData
  {
    public uint Enable;
    public int ReferenceValue;
    public uint Mask;
    public uint WriteMask;
    public byte Fail;
    public byte ZFail;
    public byte ZPass;
    public byte Function;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct StringData
  {
    public readonly int Length;
    public readonly int Offset;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct SubGlyphMapData
  {
    public readonly uint NameIndex;
    public readonly uint LayersIndicesIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct TextureOutputData
  {
    public readonly uint TargetRendererNodeIndex;
    public readonly uint OutputTypeIndices;
    public readonly uint OutputNodeIndices;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct TimedActionData
  {
    public readonly int Duration;
    public readonly uint ChildIndex;
  }

  /// <summary>
  /// Iterations sits between Duration and ChildIndex, which moves ChildIndex from offset 4 in
  /// TimedActionData to offset 8 here, so neither record can be read through the other.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct TimedActionData2
  {
    public readonly int Duration;
    public readonly int Iterations;
    public readonly uint ChildIndex;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct TransitionData
  {
    public readonly uint SourceStateIndex;
    public readonly uint TargetStateIndex;
    public readonly uint RuleIndex;
  }
}
