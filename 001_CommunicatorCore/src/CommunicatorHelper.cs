/*
 * Gives the communicator read access to a running Evtero game. It turns scene objects, state
 * machines and actions into serializable SceneNode, StateMachineNode and ActionNode trees, and
 * converts between scene objects and NodePath index sequences. It also resolves a NodeSelector to
 * components in three steps. GetObjects hands the selector's predicate to GetPredicateFunc, which
 * turns the NodePredicate tree into one delegate. GetObjectsByPredicate then picks the start nodes
 * and passes them, with ComponentChildrenFunc, to MultipleNodesBreadthFirstSearch. In live lookups
 * the first path step indexes the game's top-level children and later steps index SceneObject
 * children. The helpers keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Communicator.Core.Responses;
using Communicator.Core.Selectors;
using Communicator.Core.Selectors.Predicates;
using Evtero;
using Evtero.Components;
using Evtero.Fsm;
using Evtero.Scene.V2;
using Evtero.Utils;
using Point = Evtero.Point;
using Rectangle = Evtero.Rectangle;

namespace Communicator.Core
{
    
    public static partial class CommunicatorHelper
    {
        
        /// <summary>
        /// Walks a captured SceneHierarchy from its Root, taking each step as a child index. An
        /// empty path returns Root itself, and any out-of-range step returns null. For example,
        /// steps [1,0] give Root.Children[1].Children[0].
        /// </summary>
        public static SceneNode GetNode(this SceneHierarchy response, NodePath nodePath)
        {
            var ret = response.Root;
            for (int i = 0; i < nodePath.Steps.Length;i++)
            {
                var step = nodePath.Steps[i];

                if (ret.Children.Count <= step)
                {
                    return null;
                }

                ret = ret.Children[step];
            }
            return ret;

        }

        /// <summary>
        /// Recursively copies a state tree. A null Id becomes an empty string, only children that
        /// are BaseState are kept, and the status is cast to StateMachineStatus by its numeric
        /// value.
        /// </summary>
        public static StateMachineNode ParseStateMachine(BaseState stateMachine)
        {
            var ret = new StateMachineNode
            {
                Id = stateMachine.Id != null ? stateMachine.Id : String.Empty,
            };

            if (stateMachine.EnterAction != null)
            {
                ret.EnterAction = ParseAction(stateMachine.EnterAction);
            }

            if (stateMachine.Children != null)
            {
                ret.Children = new List<StateMachineNode>();
                foreach (var state in stateMachine.Children.OfType<BaseState>())
                {
                    ret.Children.Add(ParseStateMachine(state));
                }
            }

            ret.State = (StateMachineStatus)stateMachine.Status;
            // Each active state is replaced by its position in Children, so an active second child
            // gives 1. List.IndexOf gives -1 for a state that is not in the list.
            ret.ActiveStates = stateMachine.GetActiveStates().Select(s => stateMachine.Children.ToList().IndexOf(s)).ToArray();

            return ret;
        }

        /// <summary>
        /// Actions that are not interval actions report a Duration of 0. Inner actions are
        /// converted recursively, so the result mirrors the whole action tree.
        /// </summary>
        public static ActionNode ParseAction(Evtero.Actions.AbstractAction enterAction)
        {
            var intervalAction = enterAction as Evtero.Actions.Interval.AbstractIntervalAction;
            
            return new ActionNode
            {
                Type = enterAction.GetType().Name,
                Duration = intervalAction != null ? intervalAction.DurationInMilliseconds : 0,
                Description = enterAction.GetDescription(),
                Children = enterAction.GetInnerActions().Select(ParseAction).ToList(),
            };
        }

        /// <summary>
        /// Builds a SceneNode for gc and, when the Children flag is set, for its whole subtree.
        /// Each ObjectState flag (Properties, Children, StateMachine) switches one part on
        /// independently, and parts left off stay null in the result.
        /// </summary>
        public static SceneNode ParseElement(this GameComponent gc, NodePath withStep, ObjectState state)
        {
            // Every name in the component's property map is read through its property holder and
            // stored under that name after conversion.
            var props = ((state & ObjectState.Properties) == ObjectState.Properties) ?  gc.GetPropertyMap().PropertyList.ToDictionary(k => k, k => ConvertFromEvteroType(gc.GetPropertyMap().GetPropertyHolder(k).GetObject(gc))): null;
            var type = gc.GetType().Name;
            var ret = new SceneNode
            {
                Path = withStep,
                Type = type,
                Properties = props,
                Children = (state & ObjectState.Children) == ObjectState.Children ? new List<SceneNode>() : null
            };

            var so = gc as SceneObject;
            if ((state&ObjectState.StateMachine) == ObjectState.StateMachine && so!=null&&so.StateMachine!=null)
            {
                ret.StateMachine = ParseStateMachine(so.StateMachine);
            }
            
            var sceneObject = gc as Evtero.Scene.V2.SceneObject;
            if ((state & ObjectState.Children) == ObjectState.Children && sceneObject != null)
            {
                for (int i = 0; i < sceneObject.Children.Count; i++)
                {
                    var child = sceneObject.Children[i];
                    // The child's path is the parent's path plus index i. WithStep stores the
                    // index as a byte, so indexes above 255 wrap.
                    ret.Children.Add(ParseElement(child, withStep.WithStep(i), state));
                }
            }

           
            return ret;
        }

       
        /// <summary>
        /// Maps a point linearly from the current parallel-projection rectangle to display-mode
        /// pixels, and the int cast truncates the result. For example, with a projection rectangle
        /// at (0,0) of size 1024x768 and a 2048x1536 display, (512,384) becomes (1024,768).
        /// </summary>
        public static Point ToTouchCoordinates(Game game, Point p)
        {

            var platform = game.GameView;
            Rectangle currentViewRectangle;
            var projectionDescription = game.Platform.GraphicsDevice.ProjectionState.Description;
            currentViewRectangle = projectionDescription.ParallelProjection.ToRectangle();

            p.X = (int)((float)platform.CurrentDisplayMode.Width * (p.X - currentViewRectangle.X) / currentViewRectangle.Width);
            p.Y = (int)((float)platform.CurrentDisplayMode.Height * (p.Y - currentViewRectangle.Y) / currentViewRectangle.Height);
            return p;
        }


        /// <summary>
        /// A null criterion means that flag is not checked. Every criterion that is set must equal
        /// the component's flag, so an all-null predicate returns true.
        /// </summary>
        public static bool NodeMatchesVisibility(GameComponent gc, NodePredicateByVisibility visibility)
        {
            if (visibility.Visible != null)
            {
                if (gc == null || (gc.Visible != visibility.Visible))
                {
                    return false;
                }
            }

            if (visibility.Active != null)
            {
                if (gc.Active != visibility.Active)
                {
                    return false;
                }

            }
            if (visibility.Hidden != null)
            {
                if (gc.Hidden != visibility.Hidden)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the path bottom-up: each level pushes its child index, and the stack yields them
        /// root-first. Steps are bytes, so an object at an index above 255 yields null. Returns
        /// null if the object is not a SceneObject or cannot be found under its
        /// parent or the game.
        /// </summary>
        public static NodePath GetPath(this GameComponent gameComponent)
        {
            var sceneObject = gameComponent as SceneObject;
            if (sceneObject == null)
            {
                return null;
            }

            var pathStack = new Stack<byte>();

            while (true)
            {
                var parent = sceneObject.Parent;
                if (parent == null)
                {
                    // At the top of the hierarchy the object is looked up among the game's own
                    // children, which supplies the first step of the path.
                    var game = gameComponent.Game;
                    int count = game.Children.Count;
                    for(int i=0;i<count;i++)
                    {
                        if (game.Children[i] == sceneObject)
                        {
                            if (i > byte.MaxValue)
                            {
                                return null;
                            }
                            pathStack.Push((byte)i);
                            break;
                        }
                        else
                        {
                            // Reaching the last index without finding the object means it is not
                            // in this list, so no path can be built.
                            if (i == (count - 1))
                            {
                                return null;
                            }
                        }
                    }

                    break;
                }
                else
                {
                    int count = parent.Children.Count;
                    for (int i = 0; i < count; i++)
                    {
                        if (parent.Children[i] == sceneObject)
                        {
                            if (i > byte.MaxValue)
                            {
                                return null;
                            }
                            pathStack.Push((byte)i);
                            break;
                        }
                        else
                        {
                            if (i == (count - 1))
                            {
                                return null;
                            }
                        }
                    }
                    // Climbs one level. The loop ends once an object with no parent has been
                    // placed among the game's children.
                    sceneObject = parent;
                }
            }



            return new NodePath
            {
                Steps = pathStack.ToArray()
            };
        }



        /// <summary>
        /// Does the reverse of GetPath. The first step indexes game.Children and each later step
        /// indexes the current SceneObject's Children, so steps [3,1] give
        /// game.Children[3].Children[1]. A component that is not a SceneObject in mid-path gives
        /// null. A null or empty path also gives null, and any exception raised while indexing,
        /// such as an out-of-range step, is caught and turned into null.
        /// </summary>
        public static GameComponent GetObjectByPath(this Game game, NodePath path)
        {
            try
            {
                if (path == null)
                {
                    return null;
                }

                if (path.Steps.Length> 0)
                {
                    GameComponent ret = game.Children[path.Steps[0]];
                    for (int i = 1; i < path.Steps.Length; i++)
                    {
                        var step = path.Steps[i];

                        var scene = ret as SceneObject;
                        if (scene != null)
                        {
                            ret = scene.Children[step];
                        }
                        else
                        {
                            return null;
                        }
                    }

                    return ret;
                }
            }
            catch (Exception)
            {

            }

            return null;
        }

        /// <summary>
        /// Asks the search for at most one result and returns the first match, or null if there is
        /// none.
        /// </summary>
        public static GameComponent GetObject(this Game game, NodeSelector selector)
        {
            return game.GetObjects(selector, 1).FirstOrDefault();
        }

        /// <summary>
        /// Each overload wraps one predicate kind in a delegate that is evaluated later against a
        /// component. Nested predicates are turned into delegates again on each evaluation.
        /// </summary>
        private static Func<GameComponent, bool> GetPredicateFunc(NodePredicateByVisibility byVisibility)
        {
            return component => NodeMatchesVisibility(component, byVisibility);
        }

        private static Func<GameComponent, bool> GetPredicateFunc(NodePredicateById byId)
        {
            // Uses ordinal, case-sensitive equality, so components with no Id never match.
            return component => component.Id != null && string.Equals(component.Id, byId.NodeId, StringComparison.Ordinal);
        }

        private static Func<GameComponent, bool> GetPredicateFunc(NodePredicateByIdRegex byIdRegex)
        {
            // Regex.IsMatch is unanchored, so the pattern may match any part of the Id. A
            // malformed pattern throws when the delegate runs, and inside the search that
            // exception counts as no match.
            return component => component.Id != null && Regex.IsMatch(component.Id, byIdRegex.NodeIdRegex);
        }

        private static Func<GameComponent, bool> GetPredicateFunc(NodePredicateByType byType)
        {
            return component => TypeMatches(component, byType.Type, byType.CheckBaseTypes);
        }

        private static Func<GameComponent, bool> GetPredicateFunc(NodePredicateConjunction conjunction)
        {
            // All returns true for an empty predicate list, so an empty conjunction accepts every
            // component.
            return component => conjunction.Predicates.All(predicate => GetPredicateFunc(predicate)(component));
        }

        private static Func<GameComponent, bool> GetPredicateFunc(NodePredicateDisjunction disjunction)
        {
            // Any returns false for an empty list, so an empty disjunction accepts none.
            return component => disjunction.Predicates.Any(predicate => GetPredicateFunc(predicate)(component));
        }



        private static Func<GameComponent, bool> GetPredicateFunc(NodePredicateConst constPredicate)
        {
            return _ => constPredicate.Value;
        }

        private static Func<GameComponent, bool> GetPredicateFunc(NodePredicateNegate predicate)
        {
            return component => !GetPredicateFunc(predicate.Predicate)(component);
        }

        /// <summary>
        /// Child lookup used by the search, in which components that are not SceneObjects act as
        /// leaves.
        /// </summary>
        private static readonly Func<GameComponent, IReadOnlyList<GameComponent>> ComponentChildrenFunc = component =>
        {
            var sceneObject = component as SceneObject;
            if (sceneObject == null)
            {
                return null;
            }

            return sceneObject.Children;
        };

        /// <summary>
        /// Tries each known predicate type in turn with as-casts, and if an object passes several
        /// checks the last one assigned wins. An unrecognized predicate type leaves predicateFunc
        /// null and raises NotSupportedException naming the type.
        /// </summary>
        private static Func<GameComponent, bool> GetPredicateFunc(NodePredicate nodePredicate)
        {
            Func<GameComponent, bool> predicateFunc = null;

            var predicateId = nodePredicate as NodePredicateById;
            if (predicateId != null)
            {
                predicateFunc = GetPredicateFunc(predicateId);
            }

            var predicateIdRegex = nodePredicate as NodePredicateByIdRegex;
            if (predicateIdRegex != null)
            {
                predicateFunc = GetPredicateFunc(predicateIdRegex);
            }

            var predicateType = nodePredicate as NodePredicateByType;
            if (predicateType != null)
            {
                predicateFunc = GetPredicateFunc(predicateType);
            }

            var predicateConst = nodePredicate as NodePredicateConst;
            if (predicateConst != null)
            {
                predicateFunc = GetPredicateFunc(predicateConst);
            }

            var predicateConjunction = nodePredicate as NodePredicateConjunction;
            if (predicateConjunction != null)
            {
                predicateFunc = GetPredicateFunc(predicateConjunction);
            }

            var predicateDisjunction = nodePredicate as NodePredicateDisjunction;
            if (predicateDisjunction != null)
            {
                predicateFunc = GetPredicateFunc(predicateDisjunction);
            }

            var predicateNegate = nodePredicate as NodePredicateNegate;
            if(predicateNegate != null)
            {
                predicateFunc = GetPredicateFunc(predicateNegate);
            }

            var predicateByVisibility = nodePredicate as NodePredicateByVisibility;
            if (predicateByVisibility != null)
            {
                predicateFunc = GetPredicateFunc(predicateByVisibility);
            }

            if (predicateFunc == null)
            {
                throw new NotSupportedException(nodePredicate.GetType().Name);
            }

            return predicateFunc;
        }

        /// <summary>
        /// When a visibility filter is given, it is joined to the main predicate with And, so a
        /// component must satisfy both.
        /// </summary>
        public static Func<GameComponent, bool> GetPredicateFunc(NodePredicate nodePredicate, NodePredicateByVisibility visibilityPredicate)
        {
            return GetPredicateFunc(visibilityPredicate != null ?
       nodePredicate.And(visibilityPredicate) : nodePredicate);
        }


        /// <summary>
        /// Returns the first component the predicate accepts. The search runs below the node that
        /// startFrom selects, or from the game's top-level children when startFrom is null.
        /// </summary>
        public static GameComponent GetObjectByPredicate(this Game game, Func<GameComponent, bool> predicate, NodeSelector startFrom = null)
        {
            return game.GetObjectsByPredicate(predicate, startFrom, 1).FirstOrDefault();
        }

        public static T BreadthFirstSearch<T>(IReadOnlyList<T> roots, Func<T,bool> predicate, Func<T, IReadOnlyList<T>> childrenFunc) where T : class
        {
            return MultipleNodesBreadthFirstSearch(roots, predicate, childrenFunc, 1).FirstOrDefault();

        }

        /// <summary>
        /// Explores with a stack, so the last root and, below each node, the last child are popped
        /// first. With roots [A,B], where only A has children [A0,A1], the order is B, A, A1, A0. A
        /// node's children are pushed whether or not it matched, so matches beneath non-matching
        /// nodes are still found. The method is a lazy iterator that does nothing until enumerated
        /// and stops after maxObjects results.
        /// </summary>
        public static IEnumerable<T> MultipleNodesBreadthFirstSearch<T>(IReadOnlyList<T> roots, Func<T, bool> predicate,Func<T,IReadOnlyList<T>> childrenFunc, int maxObjects = Int32.MaxValue) where T : class
        {
            var toProcess = new Stack<T>(roots.Count);
            Func<T, T> processNode = node =>
            {
                // Null entries in roots or child lists are skipped and never yielded.
                if (node == null)
                {
                    return null;
                }
                var matched = false;
                try
                {
                    matched = predicate(node);
                }
                catch (Exception)
                {
                }
                IReadOnlyList<T> children = null;
                try
                {
                    children = childrenFunc(node);
                }
                catch (Exception)
                {
                }

                if (children != null)
                {
                    for(var i=0;i<children.Count;i++)
                    {
                        toProcess.Push(children[i]);
                    }
                }

                if (!matched)
                {
                    return null;
                }

                return node;
            };
            
            for (var i = 0; i < roots.Count; i++)
            {
                toProcess.Push(roots[i]);
            }

            int resultsCount = 0;
            while (toProcess.Count != 0)
            {
                var gc = toProcess.Pop();
                var result = processNode(gc);
                if (result != null)
                {
                    yield return result;
                    if (++resultsCount == maxObjects)
                    {
                        yield break;
                    }
                }
            }
        }

        /// <summary>
        /// Predicate selectors run a search that honours StartFrom, VisibilityPredicate and
        /// maxObjects. Path selectors resolve directly and must not have StartFrom. Any other
        /// selector type yields nothing.
        /// </summary>
        public static IEnumerable<GameComponent> GetObjects(this Game game, NodeSelector selector, int maxObjects = Int32.MaxValue)
        {
            var byPredicate = selector as NodeSelectorByPredicate;
            if (byPredicate != null)
            {
                return game.GetObjectsByPredicate(GetPredicateFunc(byPredicate.Predicate, selector.VisibilityPredicate), selector.StartFrom, maxObjects);
            }
            var byPath = selector as NodeSelectorByPath;
            if (byPath != null)
            {
                if (byPath.StartFrom != null)
                {
                    throw new InvalidOperationException();
                }
                // Always holds exactly one element, which is null when the path does not resolve,
                // and maxObjects does not apply here.
                return new[] { game.GetObjectByPath(byPath.Path) };
            }
            return System.Linq.Enumerable.Empty<GameComponent>();

          
        }
        
        /// <summary>
        /// Without base types, the string may be the short or full name of the exact runtime type.
        /// With base types, only short names are compared while walking up the base chain, stopping
        /// before object. For example, "Button" then matches a class derived from a class named
        /// Button.
        /// </summary>
        private static bool TypeMatches(object o, string type, bool includeBaseTypes)
        {
            

            if (!includeBaseTypes)
            {
                return string.Equals( type,o.GetType().Name,StringComparison.Ordinal)
                       || string.Equals( type,o.GetType().FullName,StringComparison.Ordinal);
            }

            var t = o.GetType();
            do
            {
                if (string.CompareOrdinal(t.Name, type) == 0)
                {
                    return true;
                }
                t = t.GetTypeInfo().BaseType;
            } while (t != null && t != typeof (object));

            return false;
        }


        /// <summary>
        /// Resolves the start selector eagerly when this method is called, while the search itself
        /// runs lazily. The resolved start node is itself a search root, so it can be returned if
        /// it matches. If the start selector finds nothing, the result is empty.
        /// </summary>
        public static IEnumerable<GameComponent> GetObjectsByPredicate(this Game game, Func<GameComponent, bool> predicate, NodeSelector startFrom = null, int maxObjects = Int32.MaxValue)
        {
            IReadOnlyList<GameComponent> startFromNodes;
            if (startFrom == null)
            {
                startFromNodes = game.Children;
            }
            else
            {
                var accesoir = game.GetObject(startFrom);
                if (accesoir == null)
                {
                    return Enumerable.Empty<GameComponent>();
                }
                startFromNodes = new[] {accesoir};
            }

            return MultipleNodesBreadthFirstSearch(startFromNodes, predicate, ComponentChildrenFunc, maxObjects);
        }
    }
}
