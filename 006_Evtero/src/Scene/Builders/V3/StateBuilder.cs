/*
 * Builds a state hierarchy from state resources in one forward pass, choosing a builder from a
 * static table by StateType. Composite states link their children, which must already sit earlier
 * in the shared StateArray, by setting each child's ParentState. CurrentIndex tells each builder
 * which slot it is filling.
 */
using System;
using Evtero.Fsm;
using Evtero.Utils;
using Evtero.Resource.Scene.V3;

namespace Evtero.Scene.Builders.V3
{
	public class StateArray
	{
		public AbstractState[] States;
		public int CurrentIndex;
	}
	
	public sealed class StateBuilder
	{
		/// <summary>
		/// Keyed by StateResource.StateType: 0 exclusive, 1 parallel, 2 final.
		/// </summary>
		private static readonly Func<StateResource, StateArray,AbstractState>[] StateBuildFunctions;

		static StateBuilder()
		{
			StateBuildFunctions = CreateStateBuildFunctions();
		}
		
		static Func<StateResource, StateArray, AbstractState>[] CreateStateBuildFunctions()
		{
			var result = new Func<StateResource, StateArray, AbstractState>[3];
			result[0] = BuildExclusiveState;
			result[1] = BuildParallelState;
			result[2] = BuildFinalState;

			return result;
		}

		static AbstractState BuildExclusiveState(StateResource resource, StateArray array)
		{
			var state = new ExclusiveState(resource.Children.Length);
			state.Id = resource.Id;
			
			// Set the state's children's parent
			var children = resource.Children;
			for (var i = 0; i < children.Length; i++)
				array.States[array.CurrentIndex - children[i]].ParentState = state;
			
			return state;
		}
		static AbstractState BuildParallelState(StateResource resource, StateArray array)
		{
			var state = new ParallelState(resource.Children.Length);
			state.Id = resource.Id;
			
			// Set the state's children's parent
			var children = resource.Children;
			for (var i = 0; i < children.Length; i++)
				array.States[array.CurrentIndex - children[i]].ParentState = state;
			
			return state;
		}
		/// <summary>
		/// Final states take no children, so no parent links are set here.
		/// </summary>
		static AbstractState BuildFinalState(StateResource resource, StateArray array)
		{
			var state = new FinalState();
			state.Id = resource.Id;
			
			return state;
		}
		
		public StateBuilderResult BuildStates(UnsafeIntArray stateIndices, StateResource[] stateResources)
		{
			var result = new StateBuilderResult();
			
			// If there are no states, return
			if (stateResources == null || stateResources.Length == 0)
				return result;

			var array = new StateArray();
			// Slots are filled in index order, so at step i only slots below i hold states.
			array.States = new AbstractState[stateIndices.Length];

			for (var i = 0; i < stateIndices.Length; i++)
			{
				var stateResource = stateResources[stateIndices[i]];
				// Set before invoking the builder, since composite builders resolve child offsets
				// against it.
				array.CurrentIndex = i;

				// Get the processing function from the func array
				array.States[i] = StateBuildFunctions[stateResource.StateType].Invoke(stateResource, array);
			}
			
			result.States = array.States;
			
			return result;
		}
	}
}
