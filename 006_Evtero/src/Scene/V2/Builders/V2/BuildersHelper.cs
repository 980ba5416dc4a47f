/*
 * Gathers every interval action stored under one name on a scene object and on all of its
 * descendants, then merges them into one action. CollectParallelAction fills a list through the
 * recursive CollectSingleAction and passes it to MakeActionFromList, which decides how to wrap the
 * result.
 */
using System.Collections.Generic;
using Evtero.Actions.Interval;

namespace Evtero.Scene.V2.Builders.V2
{
    public static class  BuildersHelper
    {

	    public static AbstractIntervalAction CollectParallelAction (this SceneObject sceneObject, string actionName )
	    {
		    var actions = new List<AbstractIntervalAction> ();
		    // The walk is depth-first and adds a parent's action before its children's, so the
		    // list is in pre-order; objects that lack the action are skipped.
		    CollectSingleAction (sceneObject, actionName, actions);
		    return MakeActionFromList (actions);
	    }

	    public static void CollectSingleAction (SceneObject sceneObject, string actionName, IList<AbstractIntervalAction> result)
	    {
		    var child = sceneObject;
		    if (child == null)
		    {
			    return;
		    }
            AbstractIntervalAction action;
		    if ( child.HaveActions && 
                    child.Actions.TryGetValue (actionName, out action) &&
			action != null)
		    {
			    result.Add (action);
		    }
		    var children = child.Children;
		    for (int i = 0; i < children.Count; ++i)
		    {
			    CollectSingleAction (children[i], actionName, result);
		    }
	    }

	    public static AbstractIntervalAction MakeActionFromList (IList<AbstractIntervalAction> actions)
	    {
		    if (actions == null)
		    {
			    return null;
		    }
		    // A null list gives null, but an empty one gives an EmptyIntervalAction, so
		    // CollectParallelAction never returns null.
		    if (actions.Count == 0)
		    {
			    return new EmptyIntervalAction ();
		    }
		    // A lone action is returned as is, without a ParallelInterval around it.
		    if (actions.Count == 1)
		    {
			    return actions [0];
		    }
		    var actionParams = new AbstractIntervalAction[actions.Count];
		    for (var i = 0; i < actions.Count; ++i)
		    {
			    actionParams [i] = actions [i];
		    }
		    return new ParallelInterval (actionParams);
	    }
    }
}
