/*
 * Builds runnable interval actions for a scene object from action resources. An instance
 * dictionary picks a builder by the resource's runtime type. A string is looked up as a named
 * action in ActionsResource.Actions, and composite builders call back into BuildAction for their
 * children. Property actions find a property holder by name, then index static tables by the
 * property's type id to reach a typed builder. That builder wires ValueChange to set the property,
 * either directly or combined with the value read at Beginning. Keyframe resources become
 * sequences of segments whose easing comes from a table keyed by TimeFunctionType.
 */
using System;
using System.Collections.Generic;
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Events;
using Evtero.Utils;
using Evtero.Actions.Interval;
using Evtero.Actions;
using Evtero.Resource.Scene.V2;
using Evtero.Scene.Builders.V2;

namespace Evtero.Scene.V2.Builders.V2
{
    /// <summary>
    /// Instances hold only the dispatch dictionary. The typed builders and lookup tables are static
    /// and shared, so RegisterFunction affects only the instance it is called on.
    /// </summary>
    public class ActionBuilder
    {
        /// <summary>
        /// Keyed by the exact runtime type of a resource. Lookup uses GetType, so a subclass of a
        /// registered type finds no builder unless it is registered itself.
        /// </summary>
        private readonly Dictionary<Type, Func<object, SceneObject, ActionsResource, AbstractIntervalAction>> _actionFunctions;
        /// <summary>
        /// One creator shared by every method action and passed to Type2Generic.Process in
        /// BuildMethodAction.
        /// </summary>
        private readonly static FuncActionCreator FuncActionCreator = new FuncActionCreator();

        /// <summary>
        /// Indexed by the property type id from Type2Int. A null slot means that property type has
        /// no discrete builder, and BuildDiscreteAction then returns null.
        /// </summary>
        private readonly static Func<DiscreteActionResource, IPropertyHolder, SceneObject, AbstractIntervalAction>[] DiscreteActionFunctions = BuildDiscreteActionsFunctions();

        private static Func<DiscreteActionResource, IPropertyHolder, SceneObject, AbstractIntervalAction>[] BuildDiscreteActionsFunctions()
        {
            // Each supported property type is registered to obtain its id in Type2Int.Default. The
            // ids are used here only as indexes into the table built below.
            int boolId       = Type2Int.Default.RegisterType<bool>();
            int floatId      = Type2Int.Default.RegisterType<float>();
            int stringId     = Type2Int.Default.RegisterType<string>();
            int intId        = Type2Int.Default.RegisterType<int>();
            int colorId      = Type2Int.Default.RegisterType<Color>();
            int colorFId     = Type2Int.Default.RegisterType<ColorF>();
            int sizeId       = Type2Int.Default.RegisterType<Size>();
            int rectangleId  = Type2Int.Default.RegisterType<Rectangle>();
            int vecId        = Type2Int.Default.RegisterType<Vector2D>();
            int hAlignId     = Type2Int.Default.RegisterType<HAlignment>();
            int vAlignId     = Type2Int.Default.RegisterType<VAlignment>();
            int stretchModeId = Type2Int.Default.RegisterType<StretchMode>();
            int stretchDirId  = Type2Int.Default.RegisterType<StretchDirection>();
            int blurModeId   = Type2Int.Default.RegisterType<BlurMode>();
            // Sized after all the registrations, so every id obtained above has a slot. Slots for
            // any other registered type stay null.
            var dActionsFunctions = new Func<DiscreteActionResource, IPropertyHolder, SceneObject, AbstractIntervalAction>[Type2Int.Default.LastFreeId];

            // Bool, float, int, the two colors, size and vector support Add and Mult as well as
            // Set. String and Rectangle accept only Set.
            dActionsFunctions[boolId] = BuildDiscreteBoolAction;
            dActionsFunctions[floatId] = BuildDiscreteFloatAction;
            dActionsFunctions[stringId] = BuildDiscreteSetAction<string>; //Cannot do adding of "strings"
            dActionsFunctions[intId] = BuildDiscreteIntAction;
            dActionsFunctions[colorId] = BuildDiscreteColorAction;
            dActionsFunctions[colorFId] = BuildDiscreteColorFAction;
            dActionsFunctions[sizeId] = BuildDiscreteSizeAction;
            dActionsFunctions[rectangleId] = BuildDiscreteSetAction<Rectangle>;
            dActionsFunctions[vecId] = BuildDiscreteVector2DAction;

            //Functions for comparable objects
            dActionsFunctions[hAlignId] = BuildDiscreteComparableEqualityAction<HAlignment>;
            // These types are wrapped in ComparableEquality and accept only Set. See
            // BuildDiscreteComparableEqualityAction.
            dActionsFunctions[vAlignId] = BuildDiscreteComparableEqualityAction<VAlignment>;
            dActionsFunctions[stretchModeId] = BuildDiscreteComparableEqualityAction<StretchMode>;
            dActionsFunctions[stretchDirId] = BuildDiscreteComparableEqualityAction<StretchDirection>;
            dActionsFunctions[blurModeId] = BuildDiscreteComparableEqualityAction<BlurMode>;
            return dActionsFunctions;
        }

        /// <summary>
        /// Indexed the same way as DiscreteActionFunctions but used for InterpolateActionResource.
        /// A null slot makes BuildInterpolateAction return null.
        /// </summary>
        private readonly static Func<InterpolateActionResource, IPropertyHolder, SceneObject, AbstractIntervalAction>[] InterpolateActionFunctions = BuildInterpolateActionsFunctions();

        static Func<InterpolateActionResource, IPropertyHolder, SceneObject, AbstractIntervalAction>[] BuildInterpolateActionsFunctions()
        {
            // The types are registered again here, so this builder reads no ids from the discrete
            // table.
            int boolId = Type2Int.Default.RegisterType<bool>();
            int floatId = Type2Int.Default.RegisterType<float>();
            int stringId = Type2Int.Default.RegisterType<string>();
            int intId = Type2Int.Default.RegisterType<int>();
            int colorId = Type2Int.Default.RegisterType<Color>();
            int colorFId = Type2Int.Default.RegisterType<ColorF>();
            int sizeId = Type2Int.Default.RegisterType<Size>();
            int rectangleId = Type2Int.Default.RegisterType<Rectangle>();
            int vecId = Type2Int.Default.RegisterType<Vector2D>() ;
            int hAlignId = Type2Int.Default.RegisterType<HAlignment>();
            int vAlignId = Type2Int.Default.RegisterType<VAlignment>();
            int stretchModeId = Type2Int.Default.RegisterType<StretchMode>();
            int stretchDirId = Type2Int.Default.RegisterType<StretchDirection>();
            int blurModeId = Type2Int.Default.RegisterType<BlurMode>();

            // Sized to LastFreeId after registration, so each id above has a slot.
            var defaultFunc = new Func<InterpolateActionResource, IPropertyHolder, SceneObject, AbstractIntervalAction>[Type2Int.Default.LastFreeId];
            defaultFunc[boolId] = BuildInterpolateBoolAction;
            defaultFunc[floatId] = BuildInterpolateFloatAction;
            // Array slots already default to null, so this assignment only makes the unsupported
            // type explicit. BuildInterpolateAction returns null for a string property.
            defaultFunc[stringId] = null;  //Can not interpolate strings
            defaultFunc[intId] = BuildInterpolateIntAction;
            defaultFunc[colorId] = BuildInterpolateColorAction;
            defaultFunc[colorFId] = BuildInterpolateColorFAction;
            defaultFunc[sizeId] = BuildInterpolateSizeAction;
            defaultFunc[rectangleId] = BuildInterpolateRectangleAction;
            defaultFunc[vecId] = BuildInterpolateVector2DAction;

            //Cannot interpolate for comparable objects
            defaultFunc[hAlignId] = null;
            // Like string, these types get no interpolate builder, so interpolating such a
            // property yields no action. Their discrete builder still handles Set.
            defaultFunc[vAlignId] = null;
            defaultFunc[stretchModeId] = null;
            defaultFunc[stretchDirId] = null;
            defaultFunc[blurModeId] = null;
            return defaultFunc;
        }

        /// <summary>
        /// Maps each TimeFunctionType to a factory that turns a frame's parameters into an easing
        /// function on the unit interval. BuildTypedInterpolateAction looks it up once per segment.
        /// </summary>
        private static readonly Func<ActionFrameResource, Func<float, float>>[] TimeFunctions = BuildTimeFunctions();

        static Func<ActionFrameResource, Func<float, float>>[] BuildTimeFunctions()
        {
            // Sized by the number of enum names and indexed by the enum value cast to int, so
            // TimeFunctionType values must run from zero without gaps. Any member without an entry
            // below leaves a null slot.
            var timeFunctionsByType = new Func<ActionFrameResource, Func<float, float>> [Enum.GetNames(typeof (TimeFunctionType)).Length];
            timeFunctionsByType[(int) TimeFunctionType.Linear] = BuildLinearTf;
            timeFunctionsByType[(int) TimeFunctionType.CubicBezier] = BuildCubicBezierTf;
            timeFunctionsByType[(int) TimeFunctionType.QuadIn] = BuildQuadInTf;
            timeFunctionsByType[(int) TimeFunctionType.QuadOut] = BuildQuadOutTf;
            timeFunctionsByType[(int) TimeFunctionType.ParametricQuadIn] = BuildParametricQuadInTf;
            timeFunctionsByType[(int) TimeFunctionType.ParametricQuadOut] = BuildParametricQuadOutTf;
            return timeFunctionsByType;
        }

        /// <summary>
        /// Registers the built-in resource types. Add throws on a duplicate key, so later changes
        /// must go through RegisterFunction.
        /// </summary>
        public ActionBuilder()
        {
            _actionFunctions = new Dictionary<Type, Func<object, SceneObject, ActionsResource, AbstractIntervalAction>>();
            // A plain string inside a composite resource is treated as the name of an action in
            // ActionsResource.Actions, which lets named actions be reused by reference.
            _actionFunctions.Add(typeof(string), BuildActionByName);
            _actionFunctions.Add(typeof(MethodActionResource), BuildMethodAction);
            _actionFunctions.Add(typeof(DiscreteActionResource), BuildDiscreteAction);
            _actionFunctions.Add(typeof(EmptyActionResource), BuildEmptyAction);
            _actionFunctions.Add(typeof(InterpolateActionResource), BuildInterpolateAction);
            _actionFunctions.Add(typeof(ParallelActionResource), BuildParallerAction);
            _actionFunctions.Add(typeof(RepeatActionResource), BuildRepeatAction);
            _actionFunctions.Add(typeof(SequenceActionResource), BuildSequenceAction);
            _actionFunctions.Add(typeof(TimedActionResource), BuildTimedAction);
            _actionFunctions.Add(typeof(PostStateMachineEventResource), BuildPostSmEventAction);
            
        }

        /// <summary>
        /// Indexer assignment adds a new entry, or silently replaces the builder already registered
        /// for that type.
        /// </summary>
        public void RegisterFunction(Type type, Func<object, SceneObject, ActionsResource, AbstractIntervalAction> func)
        {
            _actionFunctions[type] = func;
        }

        /// <summary>
        /// Adapter that lets a string resource go through the same dictionary dispatch as the other
        /// resources.
        /// </summary>
        AbstractIntervalAction BuildActionByName(object actionName, SceneObject destObject, ActionsResource actionsResource)
        {
            return BuildAction((string) actionName, destObject, actionsResource);
        }

        /// <summary>
        /// Resolves a named action within actionsResource and builds it for destObject. An unknown
        /// name, or a name mapped to null, returns null instead of throwing.
        /// </summary>
        public AbstractIntervalAction BuildAction(string name, SceneObject destObject, ActionsResource actionsResource)
        {
            object actionResource;
            AbstractIntervalAction action = null;
            actionsResource.Actions.TryGetValue(name, out actionResource);
            if (actionResource != null)
            {
                action = BuildAction(actionResource, destObject, actionsResource);
            }
            return action;
        }

        /// <summary>
        /// Dispatches on the exact runtime type of resource, so resource must not be null because
        /// GetType is called on it. A type with no registered builder returns null. Composite
        /// builders call this method for each child, so nested resources are built recursively
        /// through it.
        /// </summary>
        public AbstractIntervalAction BuildAction(object resource, SceneObject destObject, ActionsResource actionsResource)
        {
            Func<object, SceneObject, ActionsResource, AbstractIntervalAction> func;
            _actionFunctions.TryGetValue(resource.GetType(), out func);
            if (func != null)
            {
                return func(resource, destObject, actionsResource);
            }
            return null;
        }

        /// <summary>
        /// Looks up a method by name on the scene object and builds an action that invokes it. The
        /// holder's parameter types are copied into an array and passed to Type2Generic.Process,
        /// which uses FuncActionCreator to create the action from that context. Returns null when
        /// no method has that name.
        /// </summary>
        protected static AbstractIntervalAction BuildMethodAction(object resource, SceneObject sceneObject, ActionsResource actionsResource)
        {
            var rres = (MethodActionResource) resource;
            var methodHolder = sceneObject.GetMethodMap().GetMethodHolder(rres.MethodName);
            if (methodHolder != null)
            {
                Type[] genericParams = new Type[methodHolder.ParametersCount];
                for (int i = 0; i < methodHolder.ParametersCount; i++)
                {
                    genericParams[i] = methodHolder[i];
                }
                // The context carries the scene object, the method holder, the resource's
                // parameters and the DoMethodOnEnd flag to the creator.
                var action = Type2Generic.Process<FuncActionContext, AbstractIntervalAction>(genericParams, new FuncActionContext(sceneObject, methodHolder, rres.Parameters, rres.DoMethodOnEnd), FuncActionCreator);
                return action;
            }
            return null;
        }

        /// <summary>
        /// Add and Mult apply Vector2D's operators to the property value read when the action
        /// begins. For Set, operationFunc stays null, and BuildTypedDiscreteAction never calls it
        /// on that path.
        /// </summary>
        protected static AbstractIntervalAction BuildDiscreteVector2DAction(DiscreteActionResource res, IPropertyHolder funcHolder, SceneObject sceneObject)
        {
            var action = new DiscreteIntervalAction<Vector2D>();
            Func<Vector2D, Vector2D, Vector2D> operationFunc = null;
            if (res.Operation == Operation.Add)
            {
                operationFunc = (initV, v) => initV + v;
            }
            else if (res.Operation == Operation.Mult)
            {
                operationFunc = (initV, v) => initV *  v;
            }
            BuildTypedDiscreteAction(action, res.Duration, res.Value, res.Operation, funcHolder, sceneObject, operationFunc);
            
            return action;
        }

        /// <summary>
        /// Float example: with Add, a property of 10 at Beginning and a resource value of 5 set the
        /// property to 15. With Mult and a value of 2 it becomes 20.
        /// </summary>
        protected static AbstractIntervalAction BuildDiscreteFloatAction(DiscreteActionResource res, IPropertyHolder funcHolder, SceneObject sceneObject)
        {
            var action = new DiscreteIntervalAction<float>();
            Func<float, float, float> operationFunc = null;
            if (res.Operation == Operation.Add)
            {
                operationFunc = (initV, v) => initV + v;
            }
            else if (res.Operation == Operation.Mult)
            {
                operationFunc = (initV, v) => initV * v;
            }

            BuildTypedDiscreteAction(action, res.Duration, res.Value, res.Operation, funcHolder, sceneObject, operationFunc);
            return action;
        }

        /// <summary>
        /// Same pattern with integer arithmetic: a start of 7 and a value of 3 give 10 with Add and
        /// 21 with Mult.
        /// </summary>
        protected static AbstractIntervalAction BuildDiscreteIntAction(DiscreteActionResource res, IPropertyHolder funcHolder, SceneObject sceneObject)
        {
            var action = new DiscreteIntervalAction<int>();
            Func<int, int, int> operationFunc = null;
            if (res.Operation == Operation.Add)
            {
                operationFunc = (initV, v) => initV + v;
            }
            else if (res.Operation == Operation.Mult)
            {
                operationFunc = (initV, v) => initV * v;
            }
            BuildTypedDiscreteAction(action, res.Duration, res.Value, res.Operation, funcHolder, sceneObject, operationFunc);
            return action;
        }

        /// <summary>
        /// Combines through Color's own + and * operators, so the per-channel result is whatever
        /// those operators produce.
        /// </summary>
        protected static AbstractIntervalAction BuildDiscreteColorAction(DiscreteActionResource res, IPropertyHolder funcHolder, SceneObject sceneObject)
        {
            var action = new DiscreteIntervalAction<Color>();
            Func<Color, Color, Color> operationFunc = null;
            if (res.Operation == Operation.Add)
            {
                operationFunc = (initV, v) => initV + v;
            }
            else if (res.Operation == Operation.Mult)
            {
                operationFunc = (initV, v) => initV * v;
            }
            BuildTypedDiscreteAction(action, res.Duration, res.Value, res.Operation, funcHolder, sceneObject, operationFunc);

            return action;
        }

        /// <summary>
        /// Same as the Color builder, using ColorF's operators.
        /// </summary>
        protected static AbstractIntervalAction BuildDiscreteColorFAction(DiscreteActionResource res, IPropertyHolder funcHolder, SceneObject sceneObject)
        {
            var action = new DiscreteIntervalAction<ColorF>();
            Func<ColorF, ColorF, ColorF> operationFunc = null;
            if (res.Operation == Operation.Add)
            {
                operationFunc = (initV, v) => initV + v;
            }
            else if (res.Operation == Operation.Mult)
            {
                operationFunc = (initV, v) => initV * v;
            }
            BuildTypedDiscreteAction(action, res.Duration, res.Value, res.Operation, funcHolder, sceneObject, operationFunc);

            return action;
        }

        /// <summary>
        /// Size has no multiplication operator, so Mult multiplies width and height one by one.
        /// </summary>
        protected static AbstractIntervalAction BuildDiscreteSizeAction(DiscreteActionResource res, IPropertyHolder funcHolder, SceneObject sceneObject)
        {
            // Example for Mult: a size of (4, 3) at Beginning combined with a value of (2, 2)
            // becomes (8, 6). Add uses Size's + operator.
            var action = new DiscreteIntervalAction<Size>();
            Func<Size, Size, Size> operationFunc = null;
            if (res.Operation == Operation.Add)
            {
                operationFunc = (initV, v) => initV + v;
            }
            else if (res.Operation == Operation.Mult)
            {
                operationFunc = (initV, v) => new Size(initV.Width * v.Width, initV.Height * v.Height);
            }
            BuildTypedDiscreteAction(action, res.Duration, res.Value, res.Operation, funcHolder, sceneObject, operationFunc);

            return action;
        }

        /// <summary>
        /// For bool, Add is XOR and Mult is AND. With a value of true, Add toggles the property, so
        /// true becomes false. Mult with false forces false, and with true leaves the property
        /// unchanged.
        /// </summary>
        protected static AbstractIntervalAction BuildDiscreteBoolAction(DiscreteActionResource res, IPropertyHolder funcHolder, SceneObject sceneObject)
        {
            var action = new DiscreteIntervalAction<bool>();
            Func<bool, bool, bool> operationFunc = null;
            if (res.Operation == Operation.Add)
            {
                operationFunc = (initV, v) => initV ^ v;
            }
            else if (res.Operation == Operation.Mult)
            {
                operationFunc = (initV, v) => initV & v;
            }
            BuildTypedDiscreteAction(action, res.Duration, res.Value, res.Operation, funcHolder, sceneObject, operationFunc);

            return action;
        }

        /// <summary>
        /// Used for string and Rectangle, which have no combine operators here. Any operation other
        /// than Set throws while building, and the null operationFunc is never called on the Set
        /// path.
        /// </summary>
        protected static AbstractIntervalAction BuildDiscreteSetAction<T>(DiscreteActionResource res, IPropertyHolder funcHolder, SceneObject sceneObject)
        {
            if (res.Operation != Operation.Set)
            {
                throw new InvalidOperationException();
            }
            var action = new DiscreteIntervalAction<T>();
            Func<T, T, T> operationFunc = null;
            BuildTypedDiscreteAction(action, res.Duration, res.Value, res.Operation, funcHolder, sceneObject, operationFunc);
            return action;
        }

        /// <summary>
        /// Wraps the value in ComparableEquality&lt;T&gt; for the discrete action and unwraps it
        /// again when setting the property. Only Set is accepted; other operations throw
        /// NotSupportedException rather than the InvalidOperationException of
        /// BuildDiscreteSetAction.
        /// </summary>
        protected static AbstractIntervalAction BuildDiscreteComparableEqualityAction<T>(DiscreteActionResource res, IPropertyHolder fh, SceneObject sceneObject)
            where T : IComparable
        {
            var action = new DiscreteIntervalAction<ComparableEquality<T>>();
            if (res.Operation != Operation.Set)
            {
                throw new NotSupportedException();
            }
            // The cast matches only because the table chose this builder by the holder's own type
            // id.
            var funcHolder = (IPropertyHolder<T>) fh;
            var defaultValue = funcHolder.DefaultValue;
            action.DurationInSeconds = res.Duration;
            // The resource value is converted to T, with the holder's default value passed to the
            // converter.
            action.StartValue = new ComparableEquality<T>{Value = Scene.Builders.V2.ResourceConverter.Convert<T>(res.Value, defaultValue)};
            action.ValueChange += (v) =>
            {
                funcHolder.Set(sceneObject, v.Value);
            };
            return action;
        }

        /// <summary>
        /// Finds the target property by name on the scene object and picks the typed builder from
        /// its type id. A missing property, an id beyond the table, or an unsupported type all
        /// yield null.
        /// </summary>
        protected static AbstractIntervalAction BuildDiscreteAction(object resource, SceneObject sceneObject, ActionsResource actionsResource)
        {
            var res = resource as DiscreteActionResource;
            if (res != null)
            {
                var funcHolder = sceneObject.GetPropertyMap().GetPropertyHolder(res.PropertyName);
                // The bounds check covers type ids handed out after the table was sized, which
                // would otherwise index past its end.
                if (funcHolder != null && funcHolder.PropertyType.TypeId < DiscreteActionFunctions.Length)
                {
                    var func = DiscreteActionFunctions[funcHolder.PropertyType.TypeId];
                    if (func != null)
                    {
                        var action = func(res, funcHolder, sceneObject);                        
                        return action;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Shared wiring for every discrete action; the holder cast throws if its type is not T.
        /// For Set, each value change writes v straight to the property. Otherwise the property is
        /// read at Beginning into a captured variable, and each value change writes
        /// operationFunc(start, v). Repeated changes in one run therefore combine with the same
        /// start value instead of accumulating.
        /// </summary>
        protected static void BuildTypedDiscreteAction<T>(DiscreteIntervalAction<T> action, float duration, 
            object startValue, Operation operation, IPropertyHolder fh, SceneObject sceneObject, Func<T, T, T> operationFunc)
        {
            var funcHolder = (IPropertyHolder<T>) fh;
            T defaultValue = funcHolder.DefaultValue;
            action.DurationInSeconds = duration;
            action.StartValue = Scene.Builders.V2.ResourceConverter.Convert<T>(startValue, defaultValue);
            if (operation == Operation.Set)
                action.ValueChange += (v) =>
                {
                    funcHolder.Set(sceneObject, v);
                };
            else
            {
                // Captured by both lambdas below. Until Beginning runs it holds default(T), so a
                // value change raised before Beginning would combine with default(T).
                T initialValue = default(T);
                // The property is read again each time Beginning is raised, so a restarted action
                // combines with the value current at that start.
                action.Beginning += () =>
                {
                    initialValue = funcHolder.Get(sceneObject);
                };
                action.ValueChange += (v) =>
                {
                    funcHolder.Set(sceneObject, operationFunc(initialValue, v));
                };
            }
        }

        /// <summary>
        /// Vector2D.Zero only seeds the captured start value. For Add and Mult it is replaced by
        /// the property value when the action begins; for Set it is never read.
        /// </summary>
        protected static AbstractIntervalAction BuildInterpolateVector2DAction(InterpolateActionResource res, IPropertyHolder funcHolder, SceneObject sceneObject)
        {
            Func<Vector2D, Vector2D, Vector2D> operationFunc = null;
            if (res.Operation == Operation.Add)
            {
                operationFunc = (initV, v) => initV + v;
            }
            else if (res.Operation == Operation.Mult)
            {
                operationFunc = (initV, v) => initV * v;
            }
            Vector2D initialValue = Vector2D.Zero;
            var action = BuildTypedInterpolateAction(res,
                initialValue, 
                Vector2D.LinearInterpolationDelegate, 
                operationFunc, 
                funcHolder, sceneObject);
            return action;
        }
        protected static AbstractIntervalAction BuildInterpolateRectangleAction(InterpolateActionResource res, IPropertyHolder funcHolder, SceneObject sceneObject)
        {
            // Rectangle has no operation. Only Set is accepted, as for its discrete action.
            if (res.Operation != Operation.Set)
            {
                throw new InvalidOperationException();
            }
            // With only Set allowed, neither the null operationFunc nor the Empty start value is
            // ever used.
            Func<Rectangle, Rectangle, Rectangle> operationFunc = null;
            Rectangle initialValue = Rectangle.Empty;
            var action = BuildTypedInterpolateAction(res,
                initialValue,
                Rectangle.LinearInterpolationDelegate,
                operationFunc,
                funcHolder, sceneObject);
            return action;
        }

        /// <summary>
        /// Int example with Add: a property of 100 at Beginning and frame values animating from 0
        /// to 10 move the property from 100 to 110 across the segment.
        /// </summary>
        protected static AbstractIntervalAction BuildInterpolateIntAction(InterpolateActionResource res, IPropertyHolder funcHolder, SceneObject sceneObject)
        {
            Func<int, int, int> operationFunc = null;
            if (res.Operation == Operation.Add)
            {
                operationFunc = (initV, v) => initV + v;
            }
            else if (res.Operation == Operation.Mult)
            {
                operationFunc = (initV, v) => initV * v;
            }
            int initialValue = 0;
            return BuildTypedInterpolateAction(res,
                initialValue,
                MathHelper.LinearIntInterpolationDelegate,
                operationFunc,
                funcHolder, sceneObject);
        }

        /// <summary>
        /// Float example with Mult: a start of 2 and frames going from 1 to 3 scale the property
        /// from 2 to 6 over the segment.
        /// </summary>
        protected static AbstractIntervalAction BuildInterpolateFloatAction(InterpolateActionResource res, IPropertyHolder funcHolder, SceneObject sceneObject)
        {
            Func<float, float, float> operationFunc = null;
            if (res.Operation == Operation.Add)
            {
                operationFunc = (initV, v) => initV + v;
            }
            else if (res.Operation == Operation.Mult)
            {
                operationFunc = (initV, v) => initV * v;
            }
            float initialValue = 0;
            return BuildTypedInterpolateAction(res,
                        initialValue,
                        MathHelper.LinearFloatInterpolationDelegate,
                        operationFunc,
                        funcHolder, sceneObject);
        }

        /// <summary>
        /// Transparent is only the placeholder for the captured start value. Add and Mult use
        /// Color's operators on the value read at Beginning.
        /// </summary>
        protected static AbstractIntervalAction BuildInterpolateColorAction(InterpolateActionResource res, IPropertyHolder funcHolder, SceneObject sceneObject)
        {
            Func<Color, Color, Color> operationFunc = null;
            if (res.Operation == Operation.Add)
            {
                operationFunc = (initV, v) => initV + v;
            }
            else if (res.Operation == Operation.Mult)
            {
                operationFunc = (initV, v) => initV * v;
            }
            Color initialValue = Color.Transparent;
            return BuildTypedInterpolateAction(res,
                initialValue,
                Color.LinearInterpolationDelegate,
                operationFunc,
                funcHolder, sceneObject);
        }

        /// <summary>
        /// Same as the Color builder, using ColorF values and ColorF's interpolation delegate.
        /// </summary>
        protected static AbstractIntervalAction BuildInterpolateColorFAction(InterpolateActionResource res, IPropertyHolder funcHolder, SceneObject sceneObject)
        {
            Func<ColorF, ColorF, ColorF> operationFunc = null;
            if (res.Operation == Operation.Add)
            {
                operationFunc = (initV, v) => initV + v;
            }
            else if (res.Operation == Operation.Mult)
            {
                operationFunc = (initV, v) => initV * v;
            }
            ColorF initialValue = ColorF.Transparent;
            return BuildTypedInterpolateAction(res,
                initialValue,
                ColorF.LinearInterpolationDelegate,
                operationFunc,
                funcHolder, sceneObject);
        }

        /// <summary>
        /// Mult multiplies width and height separately, as the discrete Size builder does.
        /// Size.Empty is the placeholder start value.
        /// </summary>
        protected static AbstractIntervalAction BuildInterpolateSizeAction(InterpolateActionResource res, IPropertyHolder funcHolder, SceneObject sceneObject)
        {
            Func<Size, Size, Size> operationFunc = null;
            if (res.Operation == Operation.Add)
            {
                operationFunc = (initV, v) => initV + v;
            }
            else if (res.Operation == Operation.Mult)
            {
                operationFunc = (initV, v) => new Size(initV.Width * v.Width, initV.Height * v.Height);
            }
            Size initialValue = Size.Empty;
            return BuildTypedInterpolateAction(res,
                initialValue,
                Size.LinearInterpolationDelegate,
                operationFunc,
                funcHolder, sceneObject);
        }

        /// <summary>
        /// Values are interpolated with MathHelper's bool delegate. Add and Mult apply XOR and AND
        /// against the start value, as in the discrete bool builder.
        /// </summary>
        protected static AbstractIntervalAction BuildInterpolateBoolAction(InterpolateActionResource res, IPropertyHolder funcHolder, SceneObject sceneObject)
        {
            Func<bool, bool, bool> operationFunc = null;
            if (res.Operation == Operation.Add)
            {
                operationFunc = (initV, v) => initV ^ v;
            }
            else if (res.Operation == Operation.Mult)
            {
                operationFunc = (initV, v) => initV & v;
            }
            bool initialValue = false;
            return BuildTypedInterpolateAction(res,
                initialValue,
                MathHelper.LinearBoolInterpolationDelegate,
                operationFunc,
                funcHolder, sceneObject);
        }

        /// <summary>
        /// Same lookup as BuildDiscreteAction but against the interpolate table, so string and
        /// comparable properties return null here.
        /// </summary>
        protected static AbstractIntervalAction BuildInterpolateAction(object resource, SceneObject sceneObject, ActionsResource actionsResource)
        {
            var res = resource as InterpolateActionResource;
            if (res != null)
            {
                var funcHolder = sceneObject.GetPropertyMap().GetPropertyHolder(res.PropertyName);
                if (funcHolder != null && funcHolder.PropertyType.TypeId < InterpolateActionFunctions.Length)
                {
                    var func = InterpolateActionFunctions[funcHolder.PropertyType.TypeId];
                    if (func != null)
                    {
                        var action = func(res, funcHolder, sceneObject);
                        return action;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Turns keyframes into timed segments. If the first frame is after time zero, a delay
        /// comes first. Each consecutive pair of frames then becomes one segment lasting the
        /// difference of their times, so frames must be in ascending time order. Example: frames at
        /// 0.5, 1.5 and 2.0 give a 0.5 s empty action, then a 1.0 s and a 0.5 s segment in a
        /// sequence. The last frame supplies only an end value and time.
        /// </summary>
        protected static AbstractIntervalAction BuildTypedInterpolateAction<S>(InterpolateActionResource res, 
            S initialValue,
            Func<S, S, float, S> interpolationFunc,
            Func<S, S, S> operationFunc,
            IPropertyHolder fh, SceneObject sceneObject)
        {
            AbstractIntervalAction action = null;
            // A holder whose type is not S gives null here instead of throwing, so the method then
            // returns null.
            var funcHolder = fh as IPropertyHolder<S>;
            if (funcHolder != null)
            {
                var frames = res.Frames;
                // With no frames nothing is built and null is returned.
                if (frames.Length > 0)
                {
                    int k = 0;
                    AbstractIntervalAction[] intervalActions;

                    // Sizing the array to frames.Length leaves room for the delay, one slot more
                    // than the number of frame pairs.
                    if (frames[0].Time > 0)
                    {
                        var emptyInterval = new EmptyIntervalAction
                        {
                            DurationInSeconds = frames[0].Time
                        };
                        intervalActions = new AbstractIntervalAction[frames.Length];
                        intervalActions[k++] = emptyInterval;
                    }
                    else
                    {
                        // Without a delay there is one slot per frame pair. A single frame at time
                        // zero therefore gives an empty array and a null action.
                        intervalActions = new AbstractIntervalAction[frames.Length - 1];
                    }

                    S defValue = funcHolder.DefaultValue;
                    for (int j = 0; j < frames.Length - 1; j++)
                    {
                        var frame = frames[j];
                        var nextFrame = frames[j + 1];
                        // A frame without an interpolation method becomes a discrete segment. Its
                        // start value is captured inside BuildTypedDiscreteAction when that
                        // segment begins, not in the variable shared by the interpolated segments.
                        if (frame.Method == InterpolationMethod.None)
                        {
                            var discAction = new DiscreteIntervalAction<S>();
                            BuildTypedDiscreteAction(discAction, 
                                nextFrame.Time - frame.Time, 
                                frame.Value, 
                                res.Operation, 
                                funcHolder, 
                                sceneObject, 
                                operationFunc);
                            intervalActions[k++] = discAction;
                        }
                        else
                        {
                            var intAction = new InterpolateIntervalAction<S>();
                            // The start and end values come from this frame and the next. Each is
                            // converted to S with the holder's default passed to the converter.
                            intAction.StartValue = Scene.Builders.V2.ResourceConverter.Convert<S>(frame.Value, defValue);
                            intAction.EndValue = Scene.Builders.V2.ResourceConverter.Convert<S>(nextFrame.Value, defValue);
                            intAction.DurationInSeconds = nextFrame.Time - frame.Time;
                            // The easing comes from the segment's starting frame and its
                            // parameters. A factory throws ArgumentException on a wrong parameter
                            // count, which aborts the whole build.
                            intAction.TimeFunction = TimeFunctions[(int)frame.TimeFunction](frame);
                            if (res.Operation == Operation.Set)
                            {
                                intAction.ValueChange += (v) =>
                                {
                                    funcHolder.Set(sceneObject, v);
                                };
                            }
                            else
                            {
                                // initialValue is the method parameter, captured and shared by
                                // every segment of this action. It is read when the whole action
                                // begins, so each segment combines with the value before the
                                // action, not with the value the earlier segment produced.
                                intAction.ValueChange += (v) =>
                                {
                                    funcHolder.Set(sceneObject, operationFunc(initialValue, v));
                                };
                            }
                            intAction.InterpolateFunction = interpolationFunc;
                            intervalActions[k++] = intAction;
                        }
                    }
                    // Several segments run one after another in a SequenceInterval. A single
                    // segment is used as is, and an empty array leaves action null. A single frame
                    // after time zero yields only the delay.
                    if (intervalActions.Length > 1)
                    {
                        action = new SequenceInterval(intervalActions);
                    }
                    else if (intervalActions.Length > 0)
                    {
                        action = intervalActions[0];
                    }
                    // The handler is added once all segments exist so it can go on the outer
                    // action. When action is a single segment, this is that segment's own
                    // Beginning event.
                    if (action != null && res.Operation != Operation.Set)
                    {
                        action.Beginning += () =>
                        {
                            initialValue = funcHolder.Get(sceneObject);
                        };
                    }
                }
            }
            return action;
        }

        /// <summary>
        /// Builds a pause of res.Duration seconds that changes nothing.
        /// </summary>
        protected static AbstractIntervalAction BuildEmptyAction(object resource, SceneObject sceneObject, ActionsResource actionsResource)
        {
            var res = (EmptyActionResource) resource;
            var action = new EmptyIntervalAction
            {
                DurationInSeconds = res.Duration,                
            };           
            return action;
        }

        /// <summary>
        /// Builds an action that sends a named event to a state machine. Without a target id, the
        /// event goes to the scene object itself; with one, the target is found by id. A null scene
        /// object or a failed lookup gives null.
        /// </summary>
        protected static AbstractIntervalAction BuildPostSmEventAction(object resource, SceneObject sceneObject,
            ActionsResource actionsResource)
        {
            AbstractIntervalAction action = null;
            if (sceneObject != null)
            {
                var res = (PostStateMachineEventResource) resource;
                var destObject = sceneObject;
                if (res.TargetObjectId != null)
                {
                    destObject = sceneObject.FindById<SceneObject>(res.TargetObjectId);
                }
                if (destObject != null)
                {
                    // The thread environment is taken from the destination's game platform when
                    // the action is built, not when it runs.
                    var threadEnv = destObject.Game.Platform.GameThreadEnvironment;                    
                    // The event object is created once here, and the same instance is sent every
                    // time the action runs.
                    var ev = new ParamEvent<string>(res.EventId);
                    // The send is handed to MarshalAsync on the game thread environment instead of
                    // running inline. Whether the target has a state machine is checked only when
                    // that queued work runs.
                    action = new FuncAction(() =>
                    {
                        ((IMarshaller) threadEnv).MarshalAsync(() =>
                        {
                            if (destObject.StateMachine != null)
                                destObject.StateMachine.SendEvent(ev);
                        });
                    }, res.DoOnEnd).AsInterval();
                }
            }            
            return action;
        }

        /// <summary>
        /// Each child is built through BuildAction, so children can be names or inline resources,
        /// and the children run together in a ParallelInterval. A child whose type has no builder
        /// leaves null in its slot, which is passed on as is.
        /// </summary>
        protected AbstractIntervalAction BuildParallerAction(object resource, SceneObject sceneObject, ActionsResource actionsResource)
        {
            var res = (ParallelActionResource) resource;
            var intervals = new AbstractIntervalAction[res.Actions.Length];
            for (int i = 0; i < res.Actions.Length; i++)
            {
                var subresource = res.Actions[i];
                var action = BuildAction(subresource, sceneObject, actionsResource);
                intervals[i] = action;
            }
            return new ParallelInterval(intervals);
        }

        /// <summary>
        /// The inner action is built once and handed, with the iteration count, to RepeatInterval.
        /// </summary>
        protected AbstractIntervalAction BuildRepeatAction(object resource, SceneObject sceneObject, ActionsResource actionsResource)
        {
            var res = (RepeatActionResource)resource;
            var intervalAction = BuildAction(res.Action, sceneObject, actionsResource);
            var repeatIntervalAction = new RepeatInterval(intervalAction, res.Iterations);
            return repeatIntervalAction;
        }

        /// <summary>
        /// Works like the parallel builder, but the children go into a SequenceInterval in resource
        /// order.
        /// </summary>
        protected AbstractIntervalAction BuildSequenceAction(object resource, SceneObject sceneObject, ActionsResource actionsResource)
        {
            var res = (SequenceActionResource)resource;
            var intervals = new AbstractIntervalAction[res.Actions.Length];
            for (int i = 0; i < res.Actions.Length; i++)
            {
                var subresource = res.Actions[i];
                var action = BuildAction(subresource, sceneObject, actionsResource);
                intervals[i] = action;
            }
            return new SequenceInterval(intervals);
        }

        /// <summary>
        /// Wraps the inner action in a TimedIntervalAction whose duration comes from this resource,
        /// not from the inner action.
        /// </summary>
        protected AbstractIntervalAction BuildTimedAction(object resource, SceneObject sceneObject, ActionsResource actionsResource)
        {
            var res = (TimedActionResource)resource;
            var baseAction = BuildAction(res.Action, sceneObject, actionsResource);
            var action = new TimedIntervalAction(baseAction)
            {
                DurationInSeconds = res.Duration
            };
            return action;
        }

        /// <summary>
        /// Ignores the frame's parameters.
        /// </summary>
        static Func<float, float> BuildLinearTf(ActionFrameResource res)
        {
            return Tweeners.Linear.LinearOnUnitIntervalDelegate;
        }

        /// <summary>
        /// QuadIn reads no frame parameters.
        /// </summary>
        static Func<float, float> BuildQuadInTf(ActionFrameResource res)
        {
            return Tweeners.Quad.EaseInOnUnitIntervalDelegate;
        }

        static Func<float, float> BuildQuadOutTf(ActionFrameResource res)
        {
            return Tweeners.Quad.EaseOutOnUnitIntervalDelegate;
        }

        /// <summary>
        /// Computes t + a·t·(t − 1), which keeps f(0) = 0 and f(1) = 1. With a = 0 it is linear;
        /// with a = 1 it is t², so t = 0.5 gives 0.25. Exactly one parameter is required.
        /// </summary>
        static Func<float, float> BuildParametricQuadInTf(ActionFrameResource res)
        {
            if (res.TimeFunctionParameters.Length != 1)
            {
                throw new ArgumentException("Expecting 1 parameter for parametric quad in time function");
            }
            float a = (float) res.TimeFunctionParameters[0];
            return t => a * t * t - a * t + t;
        }

        /// <summary>
        /// Computes t + a·t·(1 − t), the mirror of the quad-in form, also fixed at 0 and 1. With a
        /// = 1 and t = 0.5 it gives 0.75.
        /// </summary>
        static Func<float, float> BuildParametricQuadOutTf(ActionFrameResource res)
        {
            if (res.TimeFunctionParameters.Length != 1)
            {
                throw new ArgumentException("Expecting 1 parameter for parametric quad out time function");
            }
            float a = (float)res.TimeFunctionParameters[0];
            return t => - a * t * t + a * t + t;
        }
        
        /// <summary>
        /// Needs exactly four parameters. The first two build the inverse curve applied to elapsed
        /// time, the last two the curve evaluated at that result, composed as bezier(inverse(t)).
        /// </summary>
        static Func<float, float> BuildCubicBezierTf(ActionFrameResource res)
        {
            if (res.TimeFunctionParameters.Length != 4)
            {
                throw new ArgumentException("Expecting 4 parameters for cubic bezier time function");
            }
            var inverse = TimeFunctionHelper.GetInverseCubicBezierOnUnitInterval((float)res.TimeFunctionParameters[0], (float)res.TimeFunctionParameters[1]);
            var bezier = TimeFunctionHelper.GetCubicBezierOnUnitInterval((float)res.TimeFunctionParameters[2], (float)res.TimeFunctionParameters[3]);
            return t => bezier(inverse(t));
        }
    }
}
