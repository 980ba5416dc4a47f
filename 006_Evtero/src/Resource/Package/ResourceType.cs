using Evtero.Resource.Scene.V3;

namespace Evtero.Resource.Package
{
  /// <summary>
  /// Codes a package stores: the sections node and node type records come from, the action type
  /// written into ActionResource.ActionType, and the value type of a stored value.
  /// </summary>
  public static class ResourceType
  {
    public const int NodeResource = SectionFetcher.NodeSection;
    public const int V3Container = SectionFetcher.ContainerSection;
    public const int NodeType = SectionFetcher.NodeTypeSection;

    public const int ACTION_DISCRETE = ActionType.Discrete;
    public const int ACTION_EMPTY = ActionType.Empty;
    public const int ACTION_LINEAR_INTERPOLATE = ActionType.LinearInterpolate;
    public const int ACTION_INTERPOLATE = ActionType.Interpolate;
    public const int ACTION_ONE_SHOT = ActionType.Timed;
    public const int ACTION_SEQUENCE = ActionType.Sequence;
    public const int ACTION_PARALLEL = ActionType.Parallel;
    public const int ACTION_REPEAT = ActionType.Repeat;
    public const int ACTION_METHOD = ActionType.Method;

    public const int VALUE_TYPE_BOOL = ActionValueType.Bool;
    public const int VALUE_TYPE_LONG = ActionValueType.Int;
    public const int VALUE_TYPE_FLOAT = ActionValueType.Float;
    public const int VALUE_TYPE_VECTOR = ActionValueType.Vector2D;
    public const int VALUE_TYPE_SIZE = ActionValueType.Size;
    public const int VALUE_TYPE_RECTANGLE = ActionValueType.Rectangle;
    public const int VALUE_TYPE_COLOR = ActionValueType.Color;
    public const int VALUE_TYPE_STRING = ActionValueType.String;
    public const int VALUE_TYPE_COLOR_F = ActionValueType.ColorF;
  }

  /// <summary>
  /// Sections holding action records.
  /// </summary>
  public enum ActionResourceType
  {
    Discrete = SectionFetcher.DiscreteSection,
    LinearInterpolate = SectionFetcher.LinearInterpolateSection,
    Interpolate = SectionFetcher.InterpolateSection,
    Empty = SectionFetcher.EmptySection,
    Sequence = SectionFetcher.SequenceSection,
    Parallel = SectionFetcher.ParallelSection,
    OneShot = SectionFetcher.TimedSection,
    Repeat = SectionFetcher.RepeatSection,
    Method = SectionFetcher.MethodActionSection,
    TimedActionData2 = SectionFetcher.TimedSection2,
  }

  /// <summary>
  /// Sections holding state machine records.
  /// </summary>
  public enum RuleResourceType
  {
    State = SectionFetcher.StateSection,
    Parameter = SectionFetcher.ParameterRuleSection,
    NodeSignalTranslator = SectionFetcher.NodeSignalTranslatorSection,
    StateSignalTranslator = SectionFetcher.StateSignalTranslatorSection,
  }

  /// <summary>
  /// Sections holding per-node output and effect records.
  /// </summary>
  public enum NodeResourceType
  {
    TextureOutput = SectionFetcher.TextureOutputsSection,
    Effect = SectionFetcher.EffectSection,
  }
}
