/*
 * Turns a StateMachineResource into a tree of BaseState objects for one scene object, working in
 * two passes. The first pass walks the resources recursively and creates each state through a
 * table keyed by the resource's exact runtime type. It also records every state that declares
 * transitions. The second pass builds those transitions once all states exist, since targets are
 * looked up among the source state's already-built siblings. Transitions come from a second
 * type-keyed table: event-id transitions match a string parameter, while action transitions hook
 * CLR events on objects through reflection. The per-build fields are set at the start of
 * BuildStateMachine and nulled at its end, so one instance must not run two builds at the same
 * time.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Evtero.Actions.Interval;
using Evtero.Events;
using Evtero.Fsm;
using Evtero.Resource;
using Evtero.Resource.Scene.V2;
using Evtero.Rules;
using Evtero.Scene.Builders.V2;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Builders.V2;
using Evtero.Utils;

namespace Evtero.Scene.V2.Builders.V2
{
    public class StateMachineBuilder
    {
        /// <summary>
        /// Passed to Type2Generic.Process to create the rule for each action transition; one
        /// instance is reused for every transition.
        /// </summary>
        private readonly SignalRuleCreator _signalRuleCreator = new SignalRuleCreator();
        /// <summary>
        /// Passed to Type2Generic.Process to hook a named event on a source object; it runs at most
        /// once per (signal, source) pair because of _eventHash.
        /// </summary>
        private readonly SignalEventSubscriber _signalEventSubscriber = new SignalEventSubscriber();

        /// <summary>
        /// Remembers each (signal name, source object) pair already hooked up, so a second
        /// transition on the same signal does not subscribe the forwarding handler twice. It is
        /// cleared at the start of each build, so it covers one state machine.
        /// </summary>
        private readonly HashSet<EventKey> _eventHash;

        /// <summary>
        /// Lookup uses resource.GetType(), so only the exact registered types StateResource and
        /// FinalStateResource match; a subclass or any other type is silently skipped by
        /// BuildChildState.
        /// </summary>
        private readonly Dictionary<Type, Func<SceneObject, AbstractStateResource, BaseState, AbstractState>> _buildStateFuncs;

        /// <summary>
        /// Returns an array because one action transition resource can yield one transition per
        /// matched source object.
        /// </summary>
        private readonly Dictionary<Type, Func<BaseState, AbstractTransitionResource, BaseState, SceneObject, AbstractTransition[]>>
            _buildTransitionFuncs;

        private readonly ActionBuilder _actionBuilder;
        /// <summary>
        /// Root scene used for id lookups; only valid during BuildStateMachine, and the tree-action
        /// functions registered with the action builder read it too.
        /// </summary>
        private SceneObject _rootScene;
        /// <summary>
        /// Maps each state resource to the state built from it, so the transition pass can find the
        /// source state of a resource.
        /// </summary>
        private Dictionary<AbstractStateResource, AbstractState> _stateResources;
        /// <summary>
        /// Filled in pre-order during the state pass, so a parent's transitions are built before
        /// its children's.
        /// </summary>
        private List<AbstractStateResource> _statesWithTransitions;

        /// <summary>
        /// Registers two builders with the shared ActionBuilder: a bare string names an action on
        /// the current object, and a TreeActionResource can aim the action at other objects by id.
        /// </summary>
        public StateMachineBuilder(ActionBuilder actionBuilder)
        {
            _actionBuilder = actionBuilder;
            _actionBuilder.RegisterFunction(typeof(string), BuildTreeActionByName);
            _actionBuilder.RegisterFunction(typeof(TreeActionResource), BuildTreeAction);
            _eventHash = new HashSet<EventKey>(new EventComparer());
            _buildStateFuncs = new Dictionary<Type, Func<SceneObject, AbstractStateResource, BaseState, AbstractState>>();
            _buildStateFuncs.Add(typeof(StateResource), BuildState);
            _buildStateFuncs.Add(typeof(FinalStateResource), BuildFinalState);
            _buildTransitionFuncs = new Dictionary<Type, Func<BaseState, AbstractTransitionResource, BaseState, SceneObject, AbstractTransition[]>>();
            _buildTransitionFuncs.Add(typeof(IdEventTransitionResource), BuildIdEventTransition);
            _buildTransitionFuncs.Add(typeof(ActionTransitionResource), BuildActionTransition);
        }

        /// <summary>
        /// Collects the action with the given name from go and merges the resulting list into one
        /// action with MakeActionFromList.
        /// </summary>
        private AbstractIntervalAction BuildTreeActionByName(object resource, SceneObject go, ActionsResource ar)
        {
            var actionName = resource as string;
            var actions = new List<AbstractIntervalAction>();
            BuildersHelper.CollectSingleAction(go, actionName, actions);
            return BuildersHelper.MakeActionFromList(actions);
        }

        /// <summary>
        /// With a TargetId, every object under the root scene carrying that id contributes its own
        /// copy of the named action. For example, two objects with id "x" put two actions into the
        /// list before they are merged. Without a TargetId, only go is used.
        /// </summary>
        private AbstractIntervalAction BuildTreeAction(object resource, SceneObject go, ActionsResource ar)
        {
            var treeResource = (TreeActionResource)resource;
            var actions = new List<AbstractIntervalAction>();
            if (treeResource.TargetId != null)
            {
                var objects = _rootScene.FindAllById<SceneObject>(treeResource.TargetId);
                for (var i = 0; i < objects.Count; i++)
                {
                    var so = objects[i];
                    BuildersHelper.CollectSingleAction(so, treeResource.ActionName, actions);
                }
            }
            else
            {
                BuildersHelper.CollectSingleAction(go, treeResource.ActionName, actions);
            }
            return BuildersHelper.MakeActionFromList(actions);
        }

        /// <summary>
        /// Searches only the direct children of parentState and returns the first one whose Id
        /// equals stateId. The result is null when stateId is null or nothing matches.
        /// </summary>
        private static AbstractState FindTargetState(BaseState parentState, string stateId)
        {
            AbstractState targetState = null;
            if (stateId != null)
            {
                for (var i = 0; i < parentState.Children.Count; i++)
                {
                    var s = parentState.Children[i];
                    if (stateId == s.Id)
                    {
                        targetState = s;
                        break;
                    }
                }
            }
            return targetState;
        }

        /// <summary>
        /// Only exclusive states get an initial state; parallel states pass through untouched. An
        /// exclusive state with children must name a valid initial child or the build throws. One
        /// with no children is left with a null initial state.
        /// </summary>
        private static void SetInitialState(BaseState state, StateResource sr)
        {
            var es = state as ExclusiveState;
            if (es != null)
            {
                es.InitialState = FindTargetState(state, sr.InitialState);
                if (state.Children.Count > 0 && es.InitialState == null)
                {
                    throw new ArgumentException("Bad STM resource: no initial state in exclusive state " + state.Id);
                }
            }
        }

        /// <summary>
        /// Exclusive and Parallel map to their state classes; any other mode yields null.
        /// </summary>
        private static BaseState CreateStateFromMode(BaseState parent, ChildMode mode)
        {
            switch (mode)
            {
                case ChildMode.Exclusive:
                    return new ExclusiveState(parent, 0);
                case ChildMode.Parallel:
                    return new ParallelState(parent, 0);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns null without building anything when either the object or the resource is null.
        /// sc is the scene searched for ids, used for repost targets, other-object properties and
        /// action transitions.
        /// </summary>
        public BaseState BuildStateMachine(SceneObject so, StateMachineResource smr, SceneObject sc)
        {
            if (so == null || smr == null)
            {
                return null;
            }
            _rootScene = sc;
            // The subscription cache is per build, so a new state machine subscribes its own
            // forwarding handlers even for objects hooked by an earlier build.
            _eventHash.Clear();

            _statesWithTransitions = new List<AbstractStateResource>(100);
            _stateResources = new Dictionary<AbstractStateResource, AbstractState>();
            // The root state has no parent and its Id is never set. Transitions on top-level
            // states therefore look for targets among the root's children.
            var b = CreateStateFromMode(null, smr.ChildMode);
            foreach (var s in smr.States.Keys)
            {
                var sr = smr.States[s];
                BuildChildState(so, sr, b);
            }
            // Runs only after every state exists, so a transition may target a sibling declared
            // after its source.
            for (var i = 0; i < _statesWithTransitions.Count; i++)
            {
                var sr = _statesWithTransitions[i];
                BuildStateTransitions(sr as StateResource, b, so);
            }
            // Set last because it looks for the initial state among the root's already-built
            // children.
            SetInitialState(b, smr);
            // Gathers every object that should receive events the root posts: all objects matching
            // each repost id, plus the non-null direct children when RepostToChild is set. An
            // object matched both ways appears twice and receives each event twice.
            var objects = new List<SceneObject>();
            if (smr.RepostTargets != null)
            {
                for (int i = 0, n = smr.RepostTargets.Length; i < n; i++)
                {
                    objects.AddRange(sc.FindAllById<SceneObject>(smr.RepostTargets[i]));
                }
            }
            if (smr.RepostToChild)
            {
                for (int i = 0, n = so.Children.Count; i < n; i++)
                {
                    var o = so.Children[i];
                    if (o != null)
                    {
                        objects.Add(o);
                    }
                }
            }
            if (objects.Count > 0)
            {
                // The handler reads each object's StateMachine at post time rather than at build
                // time. An object that has no state machine at that moment is skipped for that
                // event.
                b.EventPosted += e =>
                {
                    for (int i = 0, n = objects.Count; i < n; i++)
                    {
                        var s = objects[i].StateMachine;
                        if (s != null)
                        {
                            s.SendEvent(e);
                        }
                    }
                };
            }
            // Releases the per-build references so the builder does not keep the scene or the
            // state maps alive between builds.
            _rootScene = null;
            _stateResources = null;
            _statesWithTransitions = null;
            return b;
        }

        /// <summary>
        /// Builds a state through the type table, then attaches its enter action and its property
        /// setters. SelfProperties apply to the owning object. OtherProperties apply to every
        /// object whose id matches a key. An entry whose value is not a Dictionary&lt;string,
        /// object&gt; becomes null through the "as" cast and is ignored by BuildSetProperties.
        /// </summary>
        private void BuildChildState(SceneObject so, AbstractStateResource resource, BaseState parentState)
        {
            Func<SceneObject, AbstractStateResource, BaseState, AbstractState> o;
            _buildStateFuncs.TryGetValue(resource.GetType(), out o);
            if (o != null)
            {
                var s = o(so, resource, parentState);
                s.EnterAction = BuildAnimation(resource.OnEnter, so);
                if (resource.SelfProperties != null)
                {
                    BuildSetProperties(s, so, resource.SelfProperties);
                }
                if (resource.OtherProperties != null)
                {
                    foreach (var id in resource.OtherProperties.Keys)
                    {
                        var objects = _rootScene.FindAllById<SceneObject>(id);
                        var properties = resource.OtherProperties[id] as Dictionary<string, object>;
                        for (int i = 0, n = objects.Count; i < n; i++)
                        {
                            BuildSetProperties(s, objects[i], properties);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The state is registered in _stateResources and queued for transitions before its
        /// children are built. Children are built depth-first, and the initial state is chosen only
        /// once they exist.
        /// </summary>
        private AbstractState BuildState(SceneObject so, AbstractStateResource resource, BaseState parent)
        {
            var sr = (StateResource)resource;
            var state = CreateStateFromMode(parent, sr.ChildMode);
            state.Id = resource.Id;
            _stateResources[resource] = state;
            if (sr.Transitions.Count != 0)
            {
                _statesWithTransitions.Add(resource);
            }
            foreach (var key in sr.States.Keys)
            {
                var childResource = sr.States[key];
                BuildChildState(so, childResource, state);
            }
            SetInitialState(state, sr);
            return state;
        }

        /// <summary>
        /// Final states are registered so they can be looked up, but they are never queued for
        /// transitions here.
        /// </summary>
        private AbstractState BuildFinalState(SceneObject so, AbstractStateResource resource, BaseState parent)
        {
            var fs = new FinalState(parent);
            _stateResources[resource] = fs;
            fs.Id = resource.Id;
            return fs;
        }

        /// <summary>
        /// Each value is converted once at build time against the property's type and default. The
        /// captured value is then written on every entry into the state. Keys the object has no
        /// property holder for are skipped.
        /// </summary>
        private static void BuildSetProperties(AbstractState state, SceneObject so, Dictionary<string, object> properties)
        {
            if (properties == null)
            {
                return;
            }
            foreach (var key in properties.Keys)
            {
                var holder = so.GetPropertyMap().GetPropertyHolder(key);
                if (holder != null)
                {
                    var value = ResourceConverter.ConvertObject((holder).PropertyType, properties[key], (holder).DefaultObject);
                    state.Entering += () =>
                    {
                        holder.SetObject(so, value);
                    };
                }
            }
        }

        /// <summary>
        /// sr is null when the queued resource is not a StateResource; such resources are skipped.
        /// </summary>
        private void BuildStateTransitions(StateResource sr, BaseState sm, SceneObject so)
        {
            if (sr == null)
            {
                return;
            }
            var state = (BaseState)_stateResources[sr];
            for (int i = 0, n = sr.Transitions.Count; i < n; i++)
            {
                BuildTransition(state, sr.Transitions[i], sm, so);
            }
        }

        /// <summary>
        /// Unregistered transition resource types are ignored. The one action built from
        /// resource.Action is shared by every transition this resource produces, and each of them
        /// gets the resource's Id.
        /// </summary>
        private void BuildTransition(BaseState sourceState, AbstractTransitionResource resource, BaseState sm, SceneObject so)
        {
            Func<BaseState, AbstractTransitionResource, BaseState, SceneObject, AbstractTransition[]> f;
            _buildTransitionFuncs.TryGetValue(resource.GetType(), out f);
            if (f != null)
            {
                var ts = f(sourceState, resource, sm, so);
                var animation = BuildAnimation(resource.Action, so);
                for (int i = 0, n = ts.Length; i < n; i++)
                {
                    var t = ts[i];
                    t.Id = resource.Id;
                    t.Action = animation;
                    sourceState.AddTransition(t);
                }
            }
        }

        /// <summary>
        /// A null TargetStateId makes a self-transition. Otherwise the target is a sibling found in
        /// the parent state. A source with no parent keeps a null target. The rule fires on the
        /// string parameter EventId.
        /// </summary>
        private AbstractTransition[] BuildIdEventTransition(BaseState sourceState, AbstractTransitionResource resource, BaseState sm,
            SceneObject so)
        {
            var ts = new AbstractTransition[1];
            var ir = (IdEventTransitionResource)resource;
            AbstractState targetState = null;
            if (ir.TargetStateId == null)
            {
                targetState = sourceState;
            }
            else if (sourceState.ParentState != null)
            {
                targetState = FindTargetState(sourceState.ParentState, ir.TargetStateId);
            }
            ts[0] = new RuleTransition(targetState, sourceState)
            {
                Rule = new ParameterRule<string>(ir.EventId)
            };
            return ts;
        }

        /// <summary>
        /// The sources are chosen in order: every scene object with ObjectId, else every state
        /// under sm with StateId, else the owning object alone. One transition is made per source.
        /// For example, three objects sharing an ObjectId give three transitions with the same
        /// target and rule settings. A null or empty TargetStateId makes a self-transition.
        /// </summary>
        private AbstractTransition[] BuildActionTransition(BaseState sourceState, AbstractTransitionResource resource, BaseState sm,
            SceneObject so)
        {
            var ar = (ActionTransitionResource)resource;
            List<object> objects;
            if (!string.IsNullOrEmpty(ar.ObjectId))
            {
                objects = _rootScene.FindAllById<object>(ar.ObjectId);
            }
            else if (!string.IsNullOrEmpty(ar.StateId))
            {
                objects = sm.FindAllStatesById<object>(ar.StateId);
            }
            else
            {
                objects = new List<object> {so};
            }
            var len = objects.Count;
            var ts = new AbstractTransition[len];
            AbstractState targetState = null;
            if (string.IsNullOrEmpty(ar.TargetStateId))
            {
                targetState = sourceState;
            }
            else if (sourceState.ParentState != null)
            {
                targetState = FindTargetState(sourceState.ParentState, ar.TargetStateId);
            }
            for (var i = 0; i < len; i++)
            {
                var o = objects[i];
                // Only the first transition for a given (signal name, source) pair subscribes the
                // forwarding handler; later ones just build their own rule. The key is recorded
                // even when the source has no such event, so the reflection lookup is not
                // repeated.
                var eKey = new EventKey(ar.ActionName, o);
                if (!_eventHash.Contains(eKey))
                {
                    // Finds the public event by name on the source's runtime type. The parameter
                    // types of the handler delegate's Invoke method let Type2Generic pick a
                    // generic subscriber matching the event's signature. The context carries the
                    // signal name, the source and the root state machine.
                    var eventInfo = o.GetType().GetRuntimeEvent(ar.ActionName);
                    if (eventInfo != null)
                    {
                        var invokeMethod = eventInfo.EventHandlerType.GetMethod("Invoke");
                        var pms = invokeMethod.GetParameters();
                        var pmLen = pms.Length;
                        var pms2 = new Type[pmLen];
                        for (var j = 0; j < pmLen; j++)
                        {
                            pms2[j] = pms[j].ParameterType;
                        }
                        Type2Generic.Process(pms2, new SignalEventContext(ar.ActionName, o, sm), _signalEventSubscriber);
                    }
                    _eventHash.Add(eKey);
                }
                // The rule's generic arguments come from the runtime types of the configured
                // parameters. For example, params { "a", 3 } give { string, int }.
                var aps = new Type[ar.ActionParams.Length];
                for (var j = 0; j < ar.ActionParams.Length; j++)
                {
                    aps[j] = ar.ActionParams[j].GetType();
                }
                var rule = Type2Generic.Process(aps, new SignalRuleContext
                {
                    SignalName = ar.ActionName,
                    SignalSource = o,
                    Params = ar.ActionParams
                }, _signalRuleCreator);
                ts[i] = new RuleTransition(targetState, sourceState)
                {
                    Rule = rule
                };
            }
            return ts;
        }

        /// <summary>
        /// A null resource means no action. Otherwise the ActionBuilder dispatches on the
        /// resource's type, including the two functions registered in the constructor.
        /// </summary>
        private AbstractIntervalAction BuildAnimation(object actionResource, SceneObject so)
        {
            return actionResource == null ? null : _actionBuilder.BuildAction(actionResource, so, null);
        }
    }
}
