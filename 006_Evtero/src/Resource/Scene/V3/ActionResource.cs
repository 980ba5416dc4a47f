/*
 * Data records for scene actions, one subclass per kind, with ActionType holding one of the codes
 * 0 to 8 and ActionTypesCount giving their number, 9. The fields are plain public data with no
 * validation or behaviour.
 */
using Evtero.Utils;

namespace Evtero.Resource.Scene.V3
{
    public class ActionResource
    {
        public const int DiscreteAction = 0;
        public const int LinearInterpolateAction = 1;
        public const int InterpolateAction = 2;
        public const int SequenceAction = 3;
        public const int ParallelAction = 4;
        public const int EmptyAction = 5;
        public const int TimedAction = 6;
        public const int RepeatAction = 7;
        public const int MethodAction = 8;

        public const int ActionTypesCount = 9;

        public int ActionType;
    }

    public class DiscreteActionResource : ActionResource
    {
        /// <summary>
        /// Value, StartValue and EndValue are untyped objects, so the integer ValueType is the only
        /// type information stored beside them.
        /// </summary>
        public int ValueType;
        public object Value;
        public int Duration;
    }

    public class LinearInterpolateActionResource : ActionResource
    {
        public int ValueType;
        public object StartValue;
        public object EndValue;
        public int Duration;
    }

    public class InterpolateActionResource : LinearInterpolateActionResource
    {
        /// <summary>
        /// Codes 0 to 5 are numbered in one run across the interpolation kinds and the time
        /// functions, and MaxTimeFunctions, 6, is one past the highest.
        /// </summary>
        public const int Linear = 0;
        public const int CubicBezier = 1;
        public const int QuadIn = 2;
        public const int QuadOut = 3;
        public const int ParametricQuadIn = 4;
        public const int ParametricQuadOut = 5;

        public const int MaxTimeFunctions = 6;

        public int InterpolateType;
        public object[] ControlPoints;
        public int TimeFunctionType;
        public float[] TimeFunctionParameters;
    }

    public class ActionContainerResource : ActionResource
    {
        /// <summary>
        /// Children holds the contained actions in a single UnsafeIntArray, whereas repeat and
        /// timed actions name one ChildIndex.
        /// </summary>
        public UnsafeIntArray Children;
    }

    public class RepeatActionResource : ActionResource
    {
        public int Iterations;
        public uint ChildIndex;
    }

    public class TimedActionResource : ActionResource
    {
        public int Duration;
        public int Iterations;
        public uint ChildIndex;
    }

    public class EmptyActionResource : ActionResource
    {
        public int Duration;
    }

    public class MethodActionResource : ActionResource
    {
        public bool DoOnInterrupt;

        /// <summary>
        /// ParameterTypes and Parameters are held side by side, an integer array next to the object
        /// values.
        /// </summary>
        public UnsafeIntArray ParameterTypes;
        public object[] Parameters;
    }
}
