/*
 * Turns parsed JSON, given as nested Dictionary<string, object> and object[] values, into resource
 * objects for scenes, actions and state machines. Each of the three providers keeps a table from a
 * description's type string to a builder. A builder fills tagged fields through JsonDeserializer,
 * then handles nested parts by hand and recurses back through the table. JsonStateMachineProvider
 * uses the JsonActionsProvider passed to its constructor to build onEnter and transition actions.
 * Wherever an action, effect or child is expected, a bare string is kept as written instead of
 * being parsed, and unknown types are either skipped or sent to a fallback builder.
 */
using System;
using System.Collections.Generic;
using Evtero.Dev;
using Evtero.Graphics;
using Evtero.Graphics.States;
using Evtero.Json;
using Evtero.Resource.Scene.V2;

namespace Evtero.Resource.Scene.V2
{
    /// <summary>
    /// One keyframe of an interpolated action, built by JsonDeserializer for each entry of
    /// InterpolateActionResource.Frames; Value and the control points hold whatever object values
    /// the JSON produced.
    /// </summary>
    public class ActionFrameResource
    {
        [JsonMember("time")]
        public float Time;
        [JsonMember("value")]
        public object Value;
        [JsonMember("interpolation")]
        public InterpolationMethod Method;
        [JsonMember("prevCP")]
        public object PreviousControlPoint;
        [JsonMember("nextCP")]
        public object NextControlPoint;
        [JsonMember("timeFunction")]
        public TimeFunctionType TimeFunction;
        [JsonMember("timeParameters")]
        public decimal[] TimeFunctionParameters;

        public ActionFrameResource()
        {
            // Sets a defined time function for frames without 'timeFunction'; the other fields
            // keep their type defaults.
            TimeFunction = TimeFunctionType.Linear;
        }
    }

    /// <summary>
    /// Result of JsonActionsProvider.GetActionsResource: maps each action name either to a parsed
    /// action resource or to a string kept as written.
    /// </summary>
    public class ActionsResource
    {
        public readonly Dictionary<string, object> Actions;

        public ActionsResource()
        {
            Actions = new Dictionary<string, object>();
        }
    }

    public class BlendDescriptionResource
    {
        [JsonMember("enabled")]
        public bool Enable;
        [JsonMember("separateAlpha")]
        public bool SeparateAlpha;
        [JsonMember("function")]
        public BlendFunction BlendFunction;
        [JsonMember("functionAlpha")]
        public BlendFunction BlendAlphaFunction;
        [JsonMember("sourceFactor")]
        public BlendFactor SourceBlendFactor;
        [JsonMember("sourceAlphaFactor")]
        public BlendFactor SourceAlphaBlendFactor;
        [JsonMember("destinationFactor")]
        public BlendFactor DestinationBlendFactor;
        [JsonMember("destinationAlphaFactor")]
        public BlendFactor DestinationAlphaBlendFactor;
        [JsonMember("colorWriteMask")]
        public ColorWriteMask ColorWriteMask;

        /// <summary>
        /// By default blending is on with Add, source factor One and destination factor Zero, so
        /// result = src*1 + dst*0. The source color therefore replaces what is there unless the
        /// JSON overrides these settings.
        /// </summary>
        public BlendDescriptionResource()
        {
            Enable = true;
            SeparateAlpha = false;
            BlendFunction = BlendFunction.Add;
            BlendAlphaFunction = BlendFunction.Add;
            SourceBlendFactor = BlendFactor.One;
            SourceAlphaBlendFactor = BlendFactor.One;
            DestinationBlendFactor = BlendFactor.Zero;
            DestinationAlphaBlendFactor = BlendFactor.Zero;
            ColorWriteMask = ColorWriteMask.All;
        }
    }

    public class DiscreteActionResource
    {
        [JsonMember("value")]
        public object Value;
        [JsonMember("duration")]
        public float Duration;
        [JsonMember("operation")]
        public Operation Operation;
        [JsonMember("property")]
        public string PropertyName;
    }

    /// <summary>
    /// Type has no JsonMember tag; JsonSceneProvider.Effect fills it by looking TypeName up in its
    /// interface table, and leaves it null for unknown names.
    /// </summary>
    public class EffectResource
    {
        public Type Type;
        [JsonMember("type")]
        public string TypeName;
    }

    /// <summary>
    /// Built by JsonSceneProvider.Effect, with one entry for each element of the 'interfaces' array
    /// that deserializes to non-null, in array order.
    /// </summary>
    public class EffectsResource
    {
        public readonly List<EffectResource> Effects;

        public EffectsResource()
        {
            Effects = new List<EffectResource>();
        }
    }

    public class EmptyActionResource
    {
        [JsonMember("duration")]
        public float Duration;
    }

    public class InterpolateActionResource
    {
        [JsonMember("frames")]
        public ActionFrameResource[] Frames;
        [JsonMember("property")]
        public string PropertyName;
        [JsonMember("operation")]
        public Operation Operation;
    }

    /// <summary>
    /// Builds action resources by dispatching on the 'type' value of each description; the
    /// composite types recurse through ParseActionResource for their nested actions.
    /// </summary>
    public class JsonActionsProvider
    {
        /// <summary>
        /// Key is an action description's 'type' string; value builds the resource from the whole
        /// description dictionary.
        /// </summary>
        private readonly Dictionary<string, Func<Dictionary<string, object>, object>> _funcDict;

        public JsonActionsProvider()
        {
            _funcDict = new Dictionary<string, Func<Dictionary<string, object>, object>>();
            // Leaf types go straight to JsonDeserializer. The last four need custom builders
            // because their nested-action fields carry no JsonMember tag and are filled here.
            _funcDict.Add("Method", JsonDeserializer.Deserialize<MethodActionResource>);
            _funcDict.Add("Interpolate", JsonDeserializer.Deserialize<InterpolateActionResource>);
            _funcDict.Add("Discrete", JsonDeserializer.Deserialize<DiscreteActionResource>);
            _funcDict.Add("Empty", JsonDeserializer.Deserialize<EmptyActionResource>);
            _funcDict.Add("PostSmEvent", JsonDeserializer.Deserialize<PostStateMachineEventResource>);
            _funcDict.Add("Tree", JsonDeserializer.Deserialize<TreeActionResource>);
            _funcDict.Add("Sequence", Sequence);
            _funcDict.Add("Parallel", Parallel);
            _funcDict.Add("Repeat", Repeat);
            _funcDict.Add("Timed", Timed);
        }

        /// <summary>
        /// 'action' is required, and a missing key throws KeyNotFoundException. A string value is
        /// stored unchanged; a dictionary is parsed as a nested action, which gives null for an
        /// unknown type.
        /// </summary>
        protected object Repeat(Dictionary<string, object> dict)
        {
            var actionRes = JsonDeserializer.Deserialize<RepeatActionResource>(dict);
            var o = dict["action"];
            actionRes.Action = o is string ? o : ParseActionResource(o as Dictionary<string, object>);
            return actionRes;
        }

        /// <summary>
        /// Same shape as Repeat: the deserializer reads 'duration' and the nested 'action' is
        /// handled here.
        /// </summary>
        protected object Timed(Dictionary<string, object> dict)
        {
            var actionRes = JsonDeserializer.Deserialize<TimedActionResource>(dict);
            var o = dict["action"];
            actionRes.Action = o is string ? o : ParseActionResource(o as Dictionary<string, object>);
            return actionRes;
        }

        /// <summary>
        /// Sequence and Parallel differ only in the wrapper type; both take their children from the
        /// 'actions' array.
        /// </summary>
        protected object Sequence(Dictionary<string, object> dict)
        {
            var res = new SequenceActionResource();
            res.Actions = ParseActionsResource(dict);
            return res;
        }

        protected object Parallel(Dictionary<string, object> dict)
        {
            var res = new ParallelActionResource();
            res.Actions = ParseActionsResource(dict);
            return res;
        }

        /// <summary>
        /// 'type' must be present and must be a string: a missing key throws, and a non-string
        /// fails the cast. An unregistered type returns null instead of throwing, e.g.
        /// {"type":"Fade"} gives null when no 'Fade' builder is registered.
        /// </summary>
        public object ParseActionResource(Dictionary<string, object> dict)
        {
            object result = null;
            var type = (string) dict["type"];
            Func<Dictionary<string, object>, object> func;
            _funcDict.TryGetValue(type, out func);
            if (func != null)
            {
                result = func(dict);
            }
            return result;
        }

        /// <summary>
        /// Requires an 'actions' key holding an object[]. The output keeps the input order and
        /// length: strings pass through and dictionaries are parsed, so an element with an unknown
        /// type leaves null at its index rather than being dropped.
        /// </summary>
        protected object[] ParseActionsResource(Dictionary<string, object> dict)
        {
            var objectList = (object[]) dict["actions"];
            var length = objectList.Length;
            var result = new object[length];
            for (int i = 0; i < length; i++)
            {
                var o = objectList[i];
                result[i] = o is string ? o : ParseActionResource(o as Dictionary<string, object>);
            }

            return result;
        }

        /// <summary>
        /// Each top-level key names an action. Dictionary values are parsed and stored only when
        /// the result is non-null; string values are stored as they are; values of any other kind
        /// are skipped. Keys are unique in the source dictionary, so Add cannot meet a duplicate.
        /// </summary>
        public ActionsResource GetActionsResource(Dictionary<string,object> dict)
        {
            var actionsResource = new ActionsResource();
            foreach (var key in dict.Keys)
            {
                var actionDict = dict[key] as Dictionary<string, object>;
                if (actionDict != null)
                {
                    var action = ParseActionResource(actionDict);
                    if (action != null)
                    {
                        actionsResource.Actions.Add(key, action);
                    }
                }
                else if (dict[key] is string)
                {
                    actionsResource.Actions.Add(key, dict[key]);
                }
            }

            return actionsResource;
        }
    }

    /// <summary>
    /// Builds scene object trees. A description whose 'type' is registered goes to its builder; any
    /// other description becomes a SceneObjectResource whose children, GPU states and effect are
    /// parsed recursively.
    /// </summary>
    public class JsonSceneProvider
    {
        private readonly Dictionary<string, Func<Dictionary<string, object>, object>> _funcDict;
        /// <summary>
        /// Maps names used in an effect's 'interfaces' list to graphics interface types; read only
        /// by Effect.
        /// </summary>
        private readonly Dictionary<string, Type> _interfaces;

        public JsonSceneProvider()
        {
            _interfaces = new Dictionary<string, Type>()
            {
                {"Brightness", typeof (IBrightness)},
                {"ColorModulation", typeof (IVertexColor)},
                {"Contrast", typeof (IContrast)},
                {"Hue", typeof (IHue)},
                {"Mask", typeof (IMask)},
                {"Saturation", typeof (ISaturation)},
                {"YUVConversion", typeof (IYuvConversion)},
                {"ColorOffset", typeof (IColorOffset)}
            };

            _funcDict = new Dictionary<string, Func<Dictionary<string, object>, object>>();
            // Built-in types; RegisterFunction can add more builders or replace these.
            _funcDict.Add("effect", Effect);
            _funcDict.Add("blend", BlendEffect);
            _funcDict.Add("stencil", StencilEffect);
            _funcDict.Add("texParams", TextureEffect);
        }

        /// <summary>
        /// Uses the indexer, so registering an existing name, including a built-in such as 'blend',
        /// replaces its builder instead of throwing as Add would.
        /// </summary>
        public void RegisterFunction(string name, Func<Dictionary<string, object>, object> func)
        {
            _funcDict[name] = func;
        }

        /// <summary>
        /// Reads an optional array stored under name. Returns null, not an empty array, when the
        /// key is missing, the value is not an object[] or the array is empty. Otherwise returns a
        /// same-length array in which strings are kept and dictionaries are parsed through
        /// ParseSceneResource.
        /// </summary>
        protected object[] BuildFunctions(Dictionary<string, object> dict, string name)
        {
            object obj;
            object[] result = null;
            dict.TryGetValue(name, out obj);
            var arr = obj as object[];
            if (arr != null && arr.Length != 0)
            {
                result = new object[arr.Length];
                var index = 0;
                for (var i = 0; i < arr.Length; i++)
                {
                    var o = arr[i];
                    result[index++] = o is string ? o : ParseSceneResource(o as Dictionary<string, object>);
                }
            }
            return result;
        }

        /// <summary>
        /// Fallback builder: JsonDeserializer fills the tagged fields, then the untagged parts are
        /// filled by hand. Children, GPU states and effect recurse through ParseSceneResource, so a
        /// child with a registered type such as 'blend' becomes that resource rather than a scene
        /// object.
        /// </summary>
        protected SceneObjectResource DeserializeSceneObject(Dictionary<string, object> dict)
        {
            var basic = JsonDeserializer.Deserialize<SceneObjectResource>(dict);
            if (basic != null)
            {
                object o;
                dict.TryGetValue("properties", out o);
                // Properties stays unset unless 'properties' is a JSON object.
                if (o is Dictionary<string, object>)
                {
                    basic.Properties = o as Dictionary<string, object>;
                }
                basic.Children = BuildFunctions(dict, "children");
                basic.GpuStates = BuildFunctions(dict, "gpuStates");
                // An absent or null 'effect' leaves Effect null. A string is kept, and a
                // dictionary is parsed like any other scene description.
                dict.TryGetValue("effect", out o);
                if (o != null)
                {
                    basic.Effect = o is string ? o : ParseSceneResource(o as Dictionary<string, object>);
                }
                
            }
            return basic;
        }

        protected object BlendEffect(Dictionary<string, object> dict)
        {
            return JsonDeserializer.Deserialize<BlendDescriptionResource>(dict);
        }

        protected object StencilEffect(Dictionary<string, object> dict)
        {
            return JsonDeserializer.Deserialize<StencilDescriptionResource>(dict);
        }

        protected object TextureEffect(Dictionary<string, object> dict)
        {
            return JsonDeserializer.Deserialize<SamplerDescriptionResource>(dict);
        }

        /// <summary>
        /// Trace: {"type":"effect","interfaces":[{"type":"Hue"},{"type":"Glow"}]} yields two
        /// EffectResources. The first has Type typeof(IHue); the second has Type null, because
        /// TryGetValue writes the default when the name is missing. Without an 'interfaces' array
        /// the result is an empty EffectsResource.
        /// </summary>
        protected object Effect(Dictionary<string, object> dict)
        {
            object obj = null;
            var effectsResource = new EffectsResource();
            dict.TryGetValue("interfaces", out obj);
            var arr = obj as Object[];
            if (arr != null)
            {
                for (var i = 0; i < arr.Length; i++)
                {
                    var o = arr[i];
                    var effect = JsonDeserializer.Deserialize<EffectResource>(o);
                    if (effect != null)
                    {
                        _interfaces.TryGetValue(effect.TypeName, out effect.Type);
                        effectsResource.Effects.Add(effect);
                    }
                }
            }

            return effectsResource;
        }

        /// <summary>
        /// A missing 'type' and a type not in the table both fall back to DeserializeSceneObject,
        /// which records the type string in SceneObjectResource.Type. A 'type' value that is not a
        /// string fails the cast.
        /// </summary>
        protected object ParseSceneResource(Dictionary<string, object> dict)
        {
            Func<Dictionary<string, object>, object> func = null;
            object obj;
            if (dict.TryGetValue("type", out obj))
            {
                var typeName = (string)obj;
                _funcDict.TryGetValue(typeName, out func);
            }

            if (func == null)
            {
                return DeserializeSceneObject(dict);
            }
            return func(dict);
        }

        /// <summary>
        /// Throws when a description has a 'template' key. Because of the Conditional attribute,
        /// the compiler removes calls to this method unless DEBUG is defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        void Validate(Dictionary<string, object> dict)
        {
            if (dict.ContainsKey("template"))
            {
                throw new Exception("Fields 'type' and 'template' can't be both specified");
            }

        }

        /// <summary>
        /// Every top-level value must be a dictionary, or the cast throws. Keys become object names
        /// in SceneResource.Objects, and null results from a builder are left out.
        /// </summary>
        public SceneResource GetSceneResource(Dictionary<string,object> dict)
        {
            var sceneResource = new SceneResource();
            foreach (var key in dict.Keys)
            {
                var res = ParseSceneResource((Dictionary<string, object>) dict[key]);
                if (res != null)
                {
                    sceneResource.Objects.Add(key, res);
                }
            }

            return sceneResource;
        }
    }

    /// <summary>
    /// Builds a hierarchical state machine. The root is deserialized as a StateMachineResource,
    /// then 'states' is walked recursively; each state is built according to its type and attached
    /// to its parent's States under its key.
    /// </summary>
    public class JsonStateMachineProvider
    {
        /// <summary>
        /// Keys are the 'type' value of a state description.
        /// </summary>
        private readonly Dictionary<string, Func<Dictionary<string, object>, AbstractStateResource>> _stateFuncs;
        /// <summary>
        /// Keys are the property names inside a state's 'transitions' object.
        /// </summary>
        private readonly Dictionary<string, Func<Dictionary<string, object>, AbstractTransitionResource>> _transitionFuncs;
        private readonly JsonActionsProvider _actionsProvider;

        public JsonStateMachineProvider(JsonActionsProvider actionsProvider)
        {
            _actionsProvider = actionsProvider;

            _stateFuncs = new Dictionary<string, Func<Dictionary<string, object>, AbstractStateResource>>();
            _stateFuncs.Add("state", State);
            _stateFuncs.Add("finalState", JsonDeserializer.Deserialize<FinalStateResource>);

            _transitionFuncs = new Dictionary<string, Func<Dictionary<string, object>, AbstractTransitionResource>>();
            _transitionFuncs.Add("action", ActionTransition);
            _transitionFuncs.Add("idEvent", IdEventTransition);
        }

        /// <summary>
        /// The root's own fields come from the deserializer; its nested states are added by
        /// ParseChildrenStates.
        /// </summary>
        public StateMachineResource GetStateMachineResource(Dictionary<string, object> dict)
        {
            var stateMachineResource = JsonDeserializer.Deserialize<StateMachineResource>(dict);

            ParseChildrenStates(dict, stateMachineResource);
            return stateMachineResource;
        }

        /// <summary>
        /// 'states' must be a JSON object mapping id to description. A missing or non-object
        /// 'states' adds nothing, and entries that are not objects are skipped without a log
        /// message.
        /// </summary>
        protected void ParseChildrenStates(Dictionary<string, object> dict, AbstractStateResource parent)
        {
            object obj = null;
            dict.TryGetValue("states", out obj);
            var states = obj as Dictionary<string, object>;
            if (states != null)
            {
                foreach (var key in states.Keys)
                {
                    obj = states[key];
                    var stateDict = obj as Dictionary<string, object>;
                    if (stateDict != null)
                    {
                        ParseState(key, stateDict, parent);
                    }
                }
            }
        }

        /// <summary>
        /// A state without a string 'type', or with an unregistered type, is logged and skipped
        /// together with its whole subtree, because recursion into its children happens only on
        /// success.
        /// </summary>
        protected void ParseState(string id, Dictionary<string, object> dict, AbstractStateResource parent)
        {
            object obj = null;
            dict.TryGetValue("type", out obj);
            if (!(obj is string))
            {
                Log.WriteLine("Error: No type in state " + id + " description");
                return;
            }
            Func<Dictionary<string,object>, AbstractStateResource> func = null;
            _stateFuncs.TryGetValue((string)obj, out func);
            if (func != null)
            {
                AbstractStateResource stateResource = func(dict);
                // Id always comes from the key in the parent's 'states' object, overriding any
                // value the builder set.
                stateResource.Id = id;

                dict.TryGetValue("selfProperties", out obj);
                if (obj is Dictionary<string, object> )
                {
                    stateResource.SelfProperties = obj as Dictionary<string, object>;
                }

                dict.TryGetValue("otherProperties", out obj);
                if (obj is Dictionary<string, object> )
                {
                    stateResource.OtherProperties = obj as Dictionary<string, object>;
                }

                dict.TryGetValue("onEnter", out obj);
                // 'onEnter' wins when it yields an action. Otherwise the legacy 'selfEnterAction'
                // and 'otherEnterActions' fields are converted; an 'onEnter' dictionary with an
                // unknown type also yields null and so falls back too.
                stateResource.OnEnter = CreateAction(obj) 
                    ?? ConvertOldAnimations(dict, "selfEnterAction", "otherEnterActions");

                // The state is added before its children are parsed. Add would throw on a repeated
                // id, but ids are keys of a single dictionary, so they are unique within one
                // parent.
                parent.States.Add(id, stateResource);

                ParseChildrenStates(dict, stateResource);
            }
            else
            {
                Log.WriteLine("Error: Invalid state " + id + " type (" + obj.ToString() + ")");
            }
        }

        /// <summary>
        /// Strings pass through and dictionaries go to the shared actions provider. Anything else,
        /// including null for an absent key, returns null so callers can try the legacy fields.
        /// </summary>
        private object CreateAction(object json)
        {
            if (json is string)
            {
                return json;
            }
            var dict = json as Dictionary<string, object>;
            if (dict != null)
            {
                return _actionsProvider.ParseActionResource(dict);
            }

            return null;
        }

        /// <summary>
        /// 'transitions' is an object keyed by transition kind, each kind holding an array of
        /// descriptions, e.g. {"idEvent":[{...},{...}],"action":[{...}]}. Transitions are appended
        /// in key enumeration order and then array order. Non-array values are skipped without a
        /// log message, unknown kinds are logged, and null results are dropped.
        /// </summary>
        protected AbstractStateResource State(Dictionary<string, object> dict)
        {
            var stateResource = JsonDeserializer.Deserialize<StateResource>(dict);
            if (stateResource != null)
            {
                object obj = null;
                dict.TryGetValue("transitions", out obj);
                var transitions = obj as Dictionary<string, object>;
                if (transitions != null)
                {
                    var descDict = transitions;
                    foreach (var key in descDict.Keys)
                    {
                        var descArray = descDict[key] as object[];
                        if (descArray != null)
                        {
                            Func<Dictionary<string,object>, AbstractTransitionResource> transFunc = null;
                            _transitionFuncs.TryGetValue(key, out transFunc);
                            if (transFunc != null)
                            {
                                int length = descArray.Length;
                                for (int i = 0; i < length; i++)
                                {
                                    var transitionResource = transFunc(descArray[i] as Dictionary<string, object>);
                                    if (transitionResource != null)
                                    {
                                        stateResource.Transitions.Add(transitionResource);
                                    }
                                }
                            }
                            else
                            {
                                Log.WriteLine("Error: Invalid transition type - " + key);
                            }
                        }
                    }
                }
            }

            return stateResource;
        }

        /// <summary>
        /// Merges legacy fields into one action. selfName holds an array of actions kept unparsed;
        /// otherName maps a target id to an array of action-name strings, each of which becomes a
        /// TreeActionResource, and self entries come first. Trace: self ["a"] with other
        /// {"btn":["b","c"]} gives a Parallel of ["a", Tree(b, btn), Tree(c, btn)]; self ["a"]
        /// alone gives "a"; neither field gives null.
        /// </summary>
        private object ConvertOldAnimations(Dictionary<string, object> source, string selfName, string otherName)
        {
            List<object> actions = null;
            object[] selfAnims = null;
            if (source.ContainsKey(selfName))
            {
                selfAnims = source[selfName] as object[];
            }
            Dictionary<string, object> otherAnims = null;
            if (source.ContainsKey(otherName))
            {
                otherAnims = source[otherName] as Dictionary<string, object>;
            }

            if (selfAnims != null)
            {
                // With no other-animations the self array is used directly: one element is
                // returned bare, several are wrapped in a Parallel that shares the same array, and
                // an empty array gives null.
                if (otherAnims == null)
                {
                    if (selfAnims.Length == 1)
                    {
                        return selfAnims[0];
                    }
                    if (selfAnims.Length > 1)
                    {
                        return new ParallelActionResource() {Actions = selfAnims};
                    }
                    return null;
                }
                actions = new List<object>();
                actions.AddRange(selfAnims);
            }

            if (otherAnims != null)
            {
                if (actions == null)
                {
                    actions = new List<object>();
                }

                foreach (var pair in otherAnims)
                {
                    // Values that are not arrays are skipped.
                    var animArray = pair.Value as object[];
                    if (animArray != null)
                    {
                        // Each element must be a string; otherwise the foreach cast throws
                        // InvalidCastException.
                        foreach (string action in animArray)
                        {
                            actions.Add(new TreeActionResource()
                            {
                                ActionName = action,
                                TargetId = pair.Key
                            });
                        }
                    }
                }
            }

            // A single collected action is returned unwrapped; zero actions, e.g. empty arrays on
            // both sides, fall through to null.
            if (actions != null)
            {
                if (actions.Count == 1)
                {
                    return actions[0];
                }
                if (actions.Count > 1)
                {
                    return new ParallelActionResource() { Actions = actions.ToArray()};
                }
            }

            return null;
        }

        /// <summary>
        /// Same precedence as onEnter: 'animation' first, then the legacy 'selfAnimation' and
        /// 'otherAnimations' fields.
        /// </summary>
        private void ParseTransition(AbstractTransitionResource res, Dictionary<string, object> source)
        {
            object obj = null;
            source.TryGetValue("animation", out obj);
            res.Action = CreateAction(obj) 
                ?? ConvertOldAnimations(source, "selfAnimation", "otherAnimations");
        }

        protected AbstractTransitionResource IdEventTransition(Dictionary<string, object> dict)
        {
            var transitionResource = JsonDeserializer.Deserialize<IdEventTransitionResource>(dict);
            ParseTransition(transitionResource, dict);
            return transitionResource;
        }

        /// <summary>
        /// Without 'params', ActionParams is an empty array; a 'params' value that is not an array
        /// leaves it null through the as-cast.
        /// </summary>
        protected AbstractTransitionResource ActionTransition(Dictionary<string, object> dict)
        {
            var transitionResource = JsonDeserializer.Deserialize<ActionTransitionResource>(dict);
            object obj;
            if (dict.TryGetValue("params", out obj))
            {
                transitionResource.ActionParams = obj as object[];
            }
            else
            {
                transitionResource.ActionParams = new object[0];
            }
            ParseTransition(transitionResource, dict);
            return transitionResource;
        }
    }

    /// <summary>
    /// Leaf action built directly by JsonDeserializer for the type 'Method'; Parameters holds the
    /// JSON values as objects.
    /// </summary>
    public class MethodActionResource
    {
        [JsonMember("params")]
        public object[] Parameters;
        [JsonMember("method")]
        public string MethodName;
        [JsonMember("doOnEnd")]
        public bool DoMethodOnEnd;
    }

    /// <summary>
    /// Filled by JsonActionsProvider.Parallel, where each element is a string or a parsed action,
    /// or by ConvertOldAnimations, where self entries keep their raw JSON form.
    /// </summary>
    public class ParallelActionResource
    {
        public object[] Actions;
    }

    public class PostStateMachineEventResource
    {
        [JsonMember("target")]
        public string TargetObjectId;
        [JsonMember("eventId")]
        public string EventId;
        [JsonMember("doOnEnd")]
        public bool DoOnEnd;
    }

    public class ProjectionDescriptionResource
    {
        [JsonMember("parallel")]
        public Rectangle ParallelProjection;

        public ProjectionDescriptionResource()
        {
            ParallelProjection = Rectangle.Empty;
        }
    }

    /// <summary>
    /// Action has no JsonMember tag and is set afterwards by JsonActionsProvider.Repeat, to a
    /// string or a parsed action.
    /// </summary>
    public class RepeatActionResource
    {
        [JsonMember("iterations")]
        public int Iterations;
        public object Action;
    }

    public class SamplerDescriptionResource
    {
        [JsonMember("minFilter")]
        public TextureFilter MinFilter;
        [JsonMember("magFilter")]
        public TextureFilter MagFilter;
        [JsonMember("modeU")]
        public TextureAddressMode AddressModeU;
        [JsonMember("modeV")]
        public TextureAddressMode AddressModeV;

        /// <summary>
        /// Defaults used when 'minFilter', 'magFilter', 'modeU' or 'modeV' is absent from a
        /// 'texParams' description.
        /// </summary>
        public SamplerDescriptionResource()
        {
            MinFilter = TextureFilter.LinearMipNearest;
            MagFilter = TextureFilter.LinearMipNearest;
            AddressModeU = TextureAddressMode.Clamp;
            AddressModeV = TextureAddressMode.Clamp;
        }
    }

    /// <summary>
    /// Tagged fields come from the deserializer. Properties, Effect, GpuStates and Children are
    /// filled afterwards by DeserializeSceneObject, and GpuStates and Children stay null when
    /// absent or empty.
    /// </summary>
    public class SceneObjectResource
    {
        [JsonMember("type")]
        public string Type;
        [JsonMember("template")]
        public string Template;
        [JsonMember("animation")]
        public string Animation;
        [JsonMember("statemachine")]
        public string StateMachine;
        [JsonMember("producerId")]
        public string[] ProducerId;

        public Dictionary<string, object> Properties { get; set; }
        public object Effect;
        public object[] GpuStates;
        public object[] Children;
    }

    public class SceneResource
    {
        /// <summary>
        /// Top-level object name to built resource: a SceneObjectResource or whatever a registered
        /// builder returned.
        /// </summary>
        public readonly Dictionary<string, object> Objects;

        public SceneResource()
        {
            Objects = new Dictionary<string, object>();
        }
    }

    public class SequenceActionResource
    {
        public object[] Actions;
    }

    /// <summary>
    /// Inherits StateResource, so the root also carries a child mode, an initial state and a
    /// transitions list.
    /// </summary>
    public class StateMachineResource : StateResource
    {
        [JsonMember("repostTargets")]
        public string[] RepostTargets;
        [JsonMember("repostToChild")]
        public bool RepostToChild;
    }

    public class AbstractStateResource
    {
        /// <summary>
        /// Child states keyed by id, forming the tree that ParseChildrenStates builds.
        /// </summary>
        public readonly Dictionary<string, AbstractStateResource> States;

        public string Id;
        /// <summary>
        /// Holds a string, a parsed action resource, a legacy-converted action, or null.
        /// </summary>
        public object OnEnter;
        public Dictionary<string, object> SelfProperties;
        public Dictionary<string, object> OtherProperties;

        public AbstractStateResource()
        {
            States = new Dictionary<string, AbstractStateResource>();
        }
    }

    public class StateResource : AbstractStateResource
    {
        public readonly List<AbstractTransitionResource> Transitions;
        [JsonMember("mode")]
        public ChildMode ChildMode;
        [JsonMember("initial")]
        public string InitialState;

        public StateResource()
        {
            Transitions = new List<AbstractTransitionResource>();
        }
    }

    public class FinalStateResource : AbstractStateResource
    {
    }

    public class StencilDescriptionResource
    {
        [JsonMember("enabled")]
        public bool Enable;
        [JsonMember("referenceValue")]
        public int ReferenceValue;
        [JsonMember("mask")]
        public uint Mask;
        [JsonMember("writeMask")]
        public uint WriteMask;
        [JsonMember("fail")]
        public StencilOperation Fail;
        [JsonMember("zFail")]
        public StencilOperation ZFail;
        [JsonMember("zPass")]
        public StencilOperation ZPass;
        [JsonMember("function")]
        public CompareFunction Function;

        public StencilDescriptionResource()
        {
            // Stencil is off by default. If enabled without other settings, every fragment passes
            // (Always), the buffer keeps its contents (Keep), and both masks cover all 32 bits.
            Enable = false;
            ReferenceValue = 0;
            Mask = 0xFFFFFFFF;
            WriteMask = 0xFFFFFFFF;
            Fail = StencilOperation.Keep;
            ZFail = StencilOperation.Keep;
            ZPass = StencilOperation.Keep;
            Function = CompareFunction.Always;
        }
    }

    public class TimedActionResource
    {
        [JsonMember("duration")]
        public float Duration;
        /// <summary>
        /// Action has no JsonMember tag; JsonActionsProvider.Timed sets it to a string or a parsed
        /// action.
        /// </summary>
        public object Action;
    }

    public class AbstractTransitionResource
    {
        [JsonMember("id")]
        public string Id;
        [JsonMember("target")]
        public string TargetStateId;

        /// <summary>
        /// Action has no JsonMember tag and is set by ParseTransition.
        /// </summary>
        public object Action;
    }

    public class IdEventTransitionResource : AbstractTransitionResource
    {
        [JsonMember("eventId")]
        public string EventId;
    }

    public class ActionTransitionResource : AbstractTransitionResource
    {
        [JsonMember("object")]
        public string ObjectId;
        [JsonMember("state")]
        public string StateId;
        [JsonMember("action")]
        public string ActionName;
        [JsonMember("genEvent")]
        public bool GenerateEvent;

        public object[] ActionParams;

        public ActionTransitionResource()
        {
            // GenerateEvent is true unless the JSON sets 'genEvent' to false.
            GenerateEvent = true;
        }
    }

    /// <summary>
    /// Built by the deserializer for the type 'Tree', and also by ConvertOldAnimations with
    /// TargetId taken from the legacy map key.
    /// </summary>
    public class TreeActionResource
    {
        [JsonMember("name")]
        public string ActionName;
        [JsonMember("target")]
        public string TargetId;
    }
}
