/*
 * Turns a flat list of scene action resources into runnable interval actions, and for each action
 * the connector that later binds it to a component member. BuildActions walks the requested
 * resources in order and dispatches on each resource's ActionType through static lookup tables.
 * The chosen build function writes into the shared ActionArray at its CurrentIndex. Property
 * actions pick a typed builder, connector and interpolation setup by value type, while containers,
 * repeats and timed actions pick up children already written at earlier positions. The static
 * initializers fill every table once, and afterwards the tables are only read.
 */
using System;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Resource.Scene.V3;
using Evtero.Utils;
using Evtero.Components;
using static Evtero.Utils.Tweeners;

namespace Evtero.Scene.Builders.V3
{
	public class ActionBuilder
	{
		#region Constants

		/// <summary>
		/// Dispatch table keyed by ActionType; each entry stores its action, and sometimes a
		/// connector, at ActionArray.CurrentIndex instead of returning it.
		/// </summary>
		private static readonly Action<ActionResource, ActionArray>[] BuildFuncs =
			CreateBuildFuncs();
		/// <summary>
		/// Keyed by ActionValueType; slots left unassigned in these 13-entry tables stay null, so a
		/// value type without an entry fails with a NullReferenceException when invoked.
		/// </summary>
		private static readonly Func<DiscreteActionResource, AbstractIntervalAction>[] DiscreteBuildFuncs =
			CreateDiscreteBuildFuncs();

		private static readonly Func<LinearInterpolateActionResource, AbstractIntervalAction>[] LinearInterpolateBuildFuncs =
			CreateLinearInterpolateBuildFuncs();

		/// <summary>
		/// Applied after creation, because the generic builders set only duration and values, not
		/// the interpolate or time function.
		/// </summary>
		private static readonly Action<AbstractIntervalAction>[] InterpolateFuncsSetters =
			CreateInterpolateFuncsSetters();
		private static readonly Action<AbstractIntervalAction, InterpolateActionResource>[] TimeFuncsSetters =
			CreateTimeFuncsSetters();

		/// <summary>
		/// The connector classes hold no fields, so one instance per value type is shared by every
		/// action built with that type.
		/// </summary>
		private static readonly IConnector[] DiscreteConnectors =
			CreateDiscreteConnectors();
		private static readonly IConnector[] InterpolateConnectors =
			CreateInterpolateConnectors();
		/// <summary>
		/// Shared by every parameterless method action.
		/// </summary>
		private static readonly IConnector FuncConnector =
			new FuncActionConnector();
		private static readonly IConnector[] FuncParamConnectors =
			CreateFuncParamConnectors();

		#endregion

		#region Methods

		/// <summary>
		/// Returns the same per-type setter BuildLinearInterpolateAction uses: null for a value
		/// type without one, and IndexOutOfRangeException for an index outside 0 to 12.
		/// </summary>
		public static Action<AbstractIntervalAction> GetInterpolateFuncSetter(int propertyTypeResource)
		{
			return InterpolateFuncsSetters[propertyTypeResource];
		}

		/// <summary>
		/// Unlike the interpolate tables, this one also has Bool and String entries, because
		/// discrete actions are built without any interpolate function.
		/// </summary>
		private static IConnector[] CreateDiscreteConnectors()
		{
			IConnector[] result = new IConnector[13];
			result[ActionValueType.Bool] = new DiscreteActionConnector<Boolean>();
			result[ActionValueType.Int] = new DiscreteActionConnector<Int32>();
			result[ActionValueType.Float] = new DiscreteActionConnector<Single>();
			result[ActionValueType.Size] = new DiscreteActionConnector<Size>();
			result[ActionValueType.Rectangle] = new DiscreteActionConnector<Rectangle>();
			result[ActionValueType.Color] = new DiscreteActionConnector<Color>();
			result[ActionValueType.ColorF] = new DiscreteActionConnector<ColorF>();
			result[ActionValueType.Vector2D] = new DiscreteActionConnector<Vector2D>();
			result[ActionValueType.String] = new DiscreteActionConnector<String>();
			return result;
		}

		/// <summary>
		/// Holds the same seven types as the interpolate-function and time-function setters. These
		/// tables must stay in step, or a type found in one fails at the next lookup.
		/// </summary>
		private static IConnector[] CreateInterpolateConnectors()
		{
			IConnector[] result = new IConnector[13];
			result[ActionValueType.Int] = new InterpolateActionConnector<Int32>();
			result[ActionValueType.Float] = new InterpolateActionConnector<Single>();
			result[ActionValueType.Size] = new InterpolateActionConnector<Size>();
			result[ActionValueType.Vector2D] = new InterpolateActionConnector<Vector2D>();
			result[ActionValueType.Color] = new InterpolateActionConnector<Color>();
			result[ActionValueType.ColorF] = new InterpolateActionConnector<ColorF>();
			result[ActionValueType.Rectangle] = new InterpolateActionConnector<Rectangle>();
			return result;
		}

		/// <summary>
		/// Only String is wired, matching the single parameterised case BuildMethodAction accepts.
		/// </summary>
		private static IConnector[] CreateFuncParamConnectors()
		{
			IConnector[] result = new IConnector[13];
			result[ActionValueType.String] = new FuncParamActionConnector<String>();
			return result;
		}

		private static Action<AbstractIntervalAction>[] CreateInterpolateFuncsSetters()
		{
			Action<AbstractIntervalAction>[] result = new Action<AbstractIntervalAction>[13];
			result[ActionValueType.Int] = SetIntInterpolateFunction;
			result[ActionValueType.Float] = SetFloatInterpolateFunction;
			result[ActionValueType.Size] = SetSizeInterpolateFunction;
			result[ActionValueType.Vector2D] = SetVector2DInterpolateFunction;
			result[ActionValueType.Color] = SetColorInterpolateFunction;
			result[ActionValueType.ColorF] = SetColorFInterpolateFunction;
			result[ActionValueType.Rectangle] = SetRectangleInterpolateFunction;
			return result;
		}

		private static Action<AbstractIntervalAction, InterpolateActionResource>[] CreateTimeFuncsSetters()
		{
			Action<AbstractIntervalAction, InterpolateActionResource>[] result = new Action<AbstractIntervalAction, InterpolateActionResource>[13];
			result[ActionValueType.Int] = SetTimeFunctionForIntInterpolate;
			result[ActionValueType.Float] = SetTimeFunctionForFloatInterpolate;
			result[ActionValueType.Vector2D] = SetTimeFunctionForVectorInterpolate;
			result[ActionValueType.Size] = SetTimeFunctionForSizeInterpolate;
			result[ActionValueType.Color] = SetTimeFunctionForColorInterpolate;
			result[ActionValueType.ColorF] = SetTimeFunctionForColorFInterpolate;
			result[ActionValueType.Rectangle] = SetTimeFunctionForRectangleInterpolate;
			return result;
		}

		/// <summary>
		/// Nine entries are assigned; an ActionType outside 0 to 8 throws IndexOutOfRangeException
		/// on lookup.
		/// </summary>
		private static Action<ActionResource, ActionArray>[] CreateBuildFuncs()
		{
			Action<ActionResource, ActionArray>[] result = new Action<ActionResource, ActionArray>[9];
			result[ActionType.Discrete] = BuildDiscreteAction;
			result[ActionType.LinearInterpolate] = BuildLinearInterpolateAction;
			result[ActionType.Interpolate] = BuildInterpolateAction;
			result[ActionType.Sequence] = BuildSequenceAction;
			result[ActionType.Parallel] = BuildParallelAction;
			result[ActionType.Empty] = BuildEmptyAction;
			result[ActionType.Repeat] = BuildRepeatAction;
			result[ActionType.Timed] = BuildTimedAction;
			result[ActionType.Method] = BuildMethodAction;
			return result;
		}

		private static Func<DiscreteActionResource, AbstractIntervalAction>[] CreateDiscreteBuildFuncs()
		{
			Func<DiscreteActionResource, AbstractIntervalAction>[] result = new Func<DiscreteActionResource, AbstractIntervalAction>[13];
			result[ActionValueType.Bool] = BuildDiscreteAction<Boolean>;
			result[ActionValueType.Int] = BuildDiscreteAction<Int32>;
			result[ActionValueType.Float] = BuildDiscreteAction<Single>;
			result[ActionValueType.Size] = BuildDiscreteAction<Size>;
			result[ActionValueType.Color] = BuildDiscreteAction<Color>;
			result[ActionValueType.ColorF] = BuildDiscreteAction<ColorF>;
			result[ActionValueType.Vector2D] = BuildDiscreteAction<Vector2D>;
			result[ActionValueType.Rectangle] = BuildDiscreteAction<Rectangle>;
			result[ActionValueType.String] = BuildDiscreteAction<String>;
			return result;
		}

		/// <summary>
		/// The generic BuildInterpolateAction&lt;T&gt; taking a LinearInterpolateActionResource is
		/// referenced here, not the non-generic dispatch method of the same name.
		/// </summary>
		private static Func<LinearInterpolateActionResource, AbstractIntervalAction>[] CreateLinearInterpolateBuildFuncs()
		{
			Func<LinearInterpolateActionResource, AbstractIntervalAction>[] result = new Func<LinearInterpolateActionResource, AbstractIntervalAction>[13];
			result[ActionValueType.Int] = BuildInterpolateAction<Int32>;
			result[ActionValueType.Vector2D] = BuildInterpolateAction<Vector2D>;
			result[ActionValueType.Size] = BuildInterpolateAction<Size>;
			result[ActionValueType.Float] = BuildInterpolateAction<Single>;
			result[ActionValueType.Color] = BuildInterpolateAction<Color>;
			result[ActionValueType.ColorF] = BuildInterpolateAction<ColorF>;
			result[ActionValueType.Rectangle] = BuildInterpolateAction<Rectangle>;
			return result;
		}

		/// <summary>
		/// Each setter downcasts to the InterpolateProperty of its own type, so registering it
		/// under another ActionValueType would throw InvalidCastException.
		/// </summary>
		private static void SetIntInterpolateFunction(AbstractIntervalAction action)
		{
			InterpolateProperty<Int32> prop = (InterpolateProperty<Int32>)action;
			prop.InterpolateFunction = MathHelper.LinearIntInterpolationDelegate;
		}
		private static void SetFloatInterpolateFunction(AbstractIntervalAction action)
		{
			InterpolateProperty<Single> prop = (InterpolateProperty<Single>)action;
			prop.InterpolateFunction = MathHelper.LinearFloatInterpolationDelegate;
		}
		private static void SetVector2DInterpolateFunction(AbstractIntervalAction action)
		{
			InterpolateProperty<Vector2D> prop = (InterpolateProperty<Vector2D>)action;
			prop.InterpolateFunction = Vector2D.LinearInterpolationDelegate;
		}
		private static void SetColorInterpolateFunction(AbstractIntervalAction action)
		{
			InterpolateProperty<Color> prop = (InterpolateProperty<Color>)action;
			prop.InterpolateFunction = Color.LinearInterpolationDelegate;
		}
		private static void SetColorFInterpolateFunction(AbstractIntervalAction action)
		{
			InterpolateProperty<ColorF> prop = (InterpolateProperty<ColorF>)action;
			prop.InterpolateFunction = ColorF.LinearInterpolationDelegate;
		}
		private static void SetRectangleInterpolateFunction(AbstractIntervalAction action)
		{
			InterpolateProperty<Rectangle> prop = (InterpolateProperty<Rectangle>)action;
			prop.InterpolateFunction = Rectangle.LinearInterpolationDelegate;
		}
		private static void SetSizeInterpolateFunction(AbstractIntervalAction action)
		{
			InterpolateProperty<Size> prop = (InterpolateProperty<Size>)action;
			prop.InterpolateFunction = Size.LinearInterpolationDelegate;
		}

		/// <summary>
		/// Each of these resolves the time function from the resource's TimeFunctionType and
		/// parameters and stores it; they differ only in the InterpolateProperty type they cast to.
		/// </summary>
		private static void SetTimeFunctionForSizeInterpolate(AbstractIntervalAction action, InterpolateActionResource resource)
		{
			InterpolateProperty<Size> prop = (InterpolateProperty<Size>)action;
			prop.TimeFunction = GetTimeFunction(resource.TimeFunctionType, resource.TimeFunctionParameters);
		}
		private static void SetTimeFunctionForIntInterpolate(AbstractIntervalAction action, InterpolateActionResource resource)
		{
			InterpolateProperty<Int32> prop = (InterpolateProperty<Int32>)action;
			prop.TimeFunction = GetTimeFunction(resource.TimeFunctionType, resource.TimeFunctionParameters);
		}
		private static void SetTimeFunctionForFloatInterpolate(AbstractIntervalAction action, InterpolateActionResource resource)
		{
			InterpolateProperty<Single> prop = (InterpolateProperty<Single>)action;
			prop.TimeFunction = GetTimeFunction(resource.TimeFunctionType, resource.TimeFunctionParameters);
		}
		private static void SetTimeFunctionForVectorInterpolate(AbstractIntervalAction action, InterpolateActionResource resource)
		{
			InterpolateProperty<Vector2D> prop = (InterpolateProperty<Vector2D>)action;
			prop.TimeFunction = GetTimeFunction(resource.TimeFunctionType, resource.TimeFunctionParameters);
		}
		private static void SetTimeFunctionForColorInterpolate(AbstractIntervalAction action, InterpolateActionResource resource)
		{
			InterpolateProperty<Color> prop = (InterpolateProperty<Color>)action;
			prop.TimeFunction = GetTimeFunction(resource.TimeFunctionType, resource.TimeFunctionParameters);
		}
		private static void SetTimeFunctionForColorFInterpolate(AbstractIntervalAction action, InterpolateActionResource resource)
		{
			InterpolateProperty<ColorF> prop = (InterpolateProperty<ColorF>)action;
			prop.TimeFunction = GetTimeFunction(resource.TimeFunctionType, resource.TimeFunctionParameters);
		}
		private static void SetTimeFunctionForRectangleInterpolate(AbstractIntervalAction action, InterpolateActionResource resource)
		{
			InterpolateProperty<Rectangle> prop = (InterpolateProperty<Rectangle>)action;
			prop.TimeFunction = GetTimeFunction(resource.TimeFunctionType, resource.TimeFunctionParameters);
		}
		/// <summary>
		/// Maps a time function id to an easing function on the unit interval. An unrecognised id
		/// returns null, and how many parameters are needed depends on the case.
		/// </summary>
		private static Func<float, float> GetTimeFunction(Int32 timeFunctionType, Single[] parameters)
		{
			Func<float, float> result = null;
			switch (timeFunctionType)
			{
				case TimeFunctionType.Linear:
					result = Linear.LinearOnUnitIntervalDelegate;
					break;
				case TimeFunctionType.CubicBezier:
					// Needs four parameters: the first two build an inverse curve and the last two
					// the forward curve, and t passes through the inverse first. A shorter array
					// throws IndexOutOfRangeException.
					Func<float, float> inverse = TimeFunctionHelper.GetInverseCubicBezierOnUnitInterval(
						parameters[0],
						parameters[1]
					);
					Func<float, float> bezier = TimeFunctionHelper.GetCubicBezierOnUnitInterval(
						parameters[2],
						parameters[3]
					);
					result = new Func<float, float>(delegate(float t) {
						return bezier(inverse(t));
					});
					break;
				// The fixed quadratic eases never read the parameters array.
				case TimeFunctionType.EaseInQuad:
					result = Quad.EaseInOnUnitIntervalDelegate;
					break;
				case TimeFunctionType.EaseOutQuad:
					result = Quad.EaseOutOnUnitIntervalDelegate;
					break;
				// The parametric eases read only parameters[0].
				case TimeFunctionType.ParametricEaseIn:
					result = TimeFunctionHelper.GetParametricEaseInOnUnitInterval(
						parameters[0]
					);
					break;
				case TimeFunctionType.ParametricEaseOut:
					result = TimeFunctionHelper.GetParametricEaseOutOnUnitInterval(
						parameters[0]
					);
					break;
			}
			return result;
		}

		/// <summary>
		/// Builds one action per entry of actionIndices, each entry naming a resource by its
		/// position in actionResources, and returns arrays parallel to actionIndices. Output order
		/// matters because child references are backward offsets from the current position. With a
		/// null or empty actionResources nothing is built, and the result is returned as
		/// constructed.
		/// </summary>
		public ActionBuilderResult BuildActions(UnsafeIntArray actionIndices, ActionResource[] actionResources)
		{
			ActionBuilderResult result = new ActionBuilderResult();
			if (actionResources != null && actionResources.Length > 0)
			{
				int i;
				int index;
				ActionResource resource;
				// Connectors stays null at positions whose action needs no binding, such as empty,
				// repeat, timed, sequence and parallel actions.
				ActionArray array = new ActionArray() {
					Actions = new AbstractIntervalAction[actionIndices.Length],
					Connectors = new IConnector[actionIndices.Length]
				};
				for (i = 0; i < actionIndices.Length; i++)
				{
					// Set before each call because build functions take their write position and
					// child base from the array, not from a parameter.
					array.CurrentIndex = i;
					index = actionIndices[i];
					resource = actionResources[index];
					// Example: at i = 4 with actionIndices[4] = 7, resource 7 is dispatched on its
					// ActionType and its action lands in Actions[4].
					BuildFuncs[resource.ActionType].Invoke(resource, array);
				}
				result.Actions = array.Actions;
				result.Connectors = array.Connectors;
			}
			return result;
		}

		/// <summary>
		/// Takes both the typed builder and the matching connector from the same ValueType, so the
		/// action and its later binding agree on T.
		/// </summary>
		private static void BuildDiscreteAction(ActionResource resource, ActionArray array)
		{
			DiscreteActionResource discreteResource = (DiscreteActionResource)resource;
			array.Actions[array.CurrentIndex] = DiscreteBuildFuncs[discreteResource.ValueType].Invoke(discreteResource);
			array.Connectors[array.CurrentIndex] = DiscreteConnectors[discreteResource.ValueType];
		}

		private static void BuildLinearInterpolateAction(ActionResource resource, ActionArray array)
		{
			LinearInterpolateActionResource interpolateResource = (LinearInterpolateActionResource)resource;
			AbstractIntervalAction action = LinearInterpolateBuildFuncs[interpolateResource.ValueType].Invoke(interpolateResource);
			array.Actions[array.CurrentIndex] = action;
			array.Connectors[array.CurrentIndex] = InterpolateConnectors[interpolateResource.ValueType];
			// Runs after the action is stored; the setter casts the same object and assigns that
			// type's linear interpolation delegate.
			InterpolateFuncsSetters[interpolateResource.ValueType].Invoke(action);
		}

		/// <summary>
		/// Reuses the linear build, which requires the resource to also cast to
		/// LinearInterpolateActionResource, then adds a time function to the action just stored at
		/// CurrentIndex.
		/// </summary>
		private static void BuildInterpolateAction(ActionResource resource, ActionArray array)
		{
			BuildLinearInterpolateAction(resource, array);
			InterpolateActionResource interpolateResource = (InterpolateActionResource)resource;
			TimeFuncsSetters[interpolateResource.ValueType].Invoke(array.Actions[array.CurrentIndex], interpolateResource);
		}

		/// <summary>
		/// Yields an action with only a duration and no connector.
		/// </summary>
		private static void BuildEmptyAction(ActionResource resource, ActionArray array)
		{
			EmptyActionResource emptyResource = (EmptyActionResource)resource;
			array.Actions[array.CurrentIndex] = new EmptyIntervalAction() {
				DurationInMilliseconds = emptyResource.Duration
			};
		}

		/// <summary>
		/// With no parameters the shared FuncConnector is used. When the first parameter type is
		/// String, a MethodParamAction&lt;String&gt; gets that first value. Any other first type
		/// throws NotSupportedException, and parameters past the first are never read. Both
		/// branches wrap the action with AsInterval, and the connectors later cast the result to
		/// IntervalAction to reach the method action.
		/// </summary>
		private static void BuildMethodAction(ActionResource resource, ActionArray array)
		{
			MethodActionResource methodResource = (MethodActionResource)resource;
			if (methodResource.Parameters.Length == 0)
			{
				array.Connectors[array.CurrentIndex] = FuncConnector;
				array.Actions[array.CurrentIndex] = new MethodAction(
					methodResource.DoOnInterrupt
				).AsInterval();
			}
			else if (methodResource.ParameterTypes[0] == ActionValueType.String)
			{
				array.Connectors[array.CurrentIndex] = FuncParamConnectors[ActionValueType.String];
				array.Actions[array.CurrentIndex] = new MethodParamAction<String>(methodResource.DoOnInterrupt) {
					Param = (String)methodResource.Parameters[0]
				}.AsInterval();
			}
			else
			{
				throw new NotSupportedException();
			}
		}

		private static void BuildRepeatAction(ActionResource resource, ActionArray array)
		{
			RepeatActionResource repeatResource = (RepeatActionResource)resource;
			// ChildIndex is a backward offset: at CurrentIndex 6 with ChildIndex 2 the child is
			// Actions[4], which must already be built. An offset of 0 reads this slot before it is
			// written, giving null.
			AbstractIntervalAction child = array.Actions[array.CurrentIndex - repeatResource.ChildIndex];
			array.Actions[array.CurrentIndex] = new RepeatInterval(child, repeatResource.Iterations);
		}

		private static void BuildTimedAction(ActionResource resource, ActionArray array)
		{
			TimedActionResource timedResource = (TimedActionResource)resource;
			// Same backward-offset rule as repeat; the child is wrapped with its own duration and
			// iteration count.
			AbstractIntervalAction child = array.Actions[array.CurrentIndex - timedResource.ChildIndex];
			array.Actions[array.CurrentIndex] = new TimedIntervalAction(child) {
				DurationInMilliseconds = timedResource.Duration,
				Iterations = timedResource.Iterations
			};
		}

		/// <summary>
		/// Each child index is a backward offset from CurrentIndex. Example: at position 10 with
		/// children [3, 1], the sequence holds Actions[7] then Actions[9], in the order listed.
		/// </summary>
		private static void BuildSequenceAction(ActionResource resource, ActionArray array)
		{
			ActionContainerResource sequenceResource = (ActionContainerResource)resource;
			UnsafeIntArray childrenIndices = sequenceResource.Children;
			AbstractIntervalAction[] children = new AbstractIntervalAction[childrenIndices.Length];
			for (int i = 0; i < children.Length; i++)
			{
				children[i] = array.Actions[array.CurrentIndex - childrenIndices[i]];
			}
			array.Actions[array.CurrentIndex] = new SequenceInterval(children);
		}

		/// <summary>
		/// Gathers children exactly as the sequence builder does; only the container type differs.
		/// </summary>
		private static void BuildParallelAction(ActionResource resource, ActionArray array)
		{
			ActionContainerResource parallelResource = (ActionContainerResource)resource;
			UnsafeIntArray childrenIndices = parallelResource.Children;
			AbstractIntervalAction[] children = new AbstractIntervalAction[childrenIndices.Length];
			for (int i = 0; i < children.Length; i++)
			{
				children[i] = array.Actions[array.CurrentIndex - childrenIndices[i]];
			}
			array.Actions[array.CurrentIndex] = new ParallelInterval(children);
		}

		/// <summary>
		/// The unboxing cast needs Value to hold exactly T, so a boxed Int32 under the Float value
		/// type throws InvalidCastException. Holder and instance are supplied later by the
		/// connector.
		/// </summary>
		private static AbstractIntervalAction BuildDiscreteAction<T>(DiscreteActionResource resource)
		{
			DiscreteProperty<T> result = new DiscreteProperty<T>() {
				DurationInMilliseconds = resource.Duration,
				StartValue = ((T)resource.Value)
			};
			return result;
		}

		/// <summary>
		/// Sets duration and both endpoints using the same exact-type unboxing; the interpolate and
		/// time functions are attached afterwards by the dispatch methods.
		/// </summary>
		private static AbstractIntervalAction BuildInterpolateAction<T>(LinearInterpolateActionResource resource)
		{
			InterpolateProperty<T> result = new InterpolateProperty<T>() {
				DurationInMilliseconds = resource.Duration,
				StartValue = (T)resource.StartValue,
				EndValue = (T)resource.EndValue
			};
			return result;
		}

		#endregion
	}
}
