/*
 * Implements a progress bar whose visual state is an interval action scrubbed to a point that
 * depends on a Numeric value. ActionId names an action in the node's Actions collection, and it is
 * looked up at initialization. Each value change restarts that action and steps it, then raises
 * ValueChange with the new value.
 */
using System;
using Evtero.Graphics;
using Evtero.Components;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Utils;

namespace Evtero.Scene.V3.Widgets
{
	public class ProgressBarNode : ControlNode
	{
		#region Static

		public static readonly new PropertyMap PropertyMap = RegisterProperties (new PropertyMap ());
		
		public override PropertyMap GetPropertyMap ()
		{
			return PropertyMap;
		}
		
		protected new static PropertyMap RegisterProperties (PropertyMap map)
		{
			map.Register<ProgressBarNode, string> ("ActionId", 
			                                       (o, v) => o.ActionId = v,
			                                       (o) => o.ActionId);

			// The registered defaults match the constructor's setup: Min 0, Value 0 and Max 1.
			map.Register<ProgressBarNode, float> ("Min", 
			                                      (o, v) => o.Numeric.Min = v,
			                                      (o) => o.Numeric.Min,
			                                      0f);
			
			map.Register<ProgressBarNode, float> ("Value", 
			                                      (o, v) => o.Numeric.Value = v,
			                                      (o) => o.Numeric.Value,
			                                      0f);
			
			map.Register<ProgressBarNode, float> ("Max",
			                                      (o, v) => o.Numeric.Max = v,
			                                      (o) => o.Numeric.Max,
			                                      1f);
			
			return AbstractNode.RegisterProperties (map);
		}
		
		#endregion
		
		#region Fields
		
		private AbstractIntervalAction _action;
		
		#endregion
		
		#region Editor Properties

		public readonly Numeric Numeric;

		// Hide
		public string ActionId;
		
		#endregion
		
		#region Constructor

		public ProgressBarNode (Game game, int capacity = 0) : base(game, capacity)
		{
			Numeric = new Numeric ();
			// With Max set to 1 by default, a plain value in the 0 to 1 range can drive the bar
			// without configuration.
			Numeric.Max = 1.0f;
			Numeric.ValueChange += OnValueChange;
		}
		
		#endregion

		#region Override

		protected override void OnInitialize ()
		{
			base.OnInitialize ();

			// The action is bound only once, at initialization. An unknown id, or an action that
			// is not an AbstractIntervalAction, leaves _action null, and the bar then updates
			// nothing visually.
			if (!String.IsNullOrEmpty (ActionId)) {
				AbstractAction action = null;
				Actions.TryGetValue (ActionId, out action);
				_action = action as AbstractIntervalAction;
				
				SetActionState (Numeric.Min, Numeric.Value, Numeric.Max);
			}
		}

		#endregion

		#region Utils

		protected void OnValueChange (float min, float value, float max)
		{
			SetActionState (min, value, max);
			
			if (ValueChange != null) {
				ValueChange (value);
			}
		}
		
		protected void SetActionState (float min, float value, float max)
		{
			if (_action != null) {
				// Numeric is asked to scale into the range from zero to the action's duration in
				// milliseconds. The action is then restarted with Begin and advanced by that
				// offset in a single step, so the bar jumps to the matching frame instead of
				// animating.
				var offset = Numeric.Scale (0.0f, _action.DurationInMilliseconds);

				_action.Begin ();
				_action.Step (offset);
			}
		}

		#endregion

		#region Nested events

		public event Action<float> ValueChange;

		#endregion
	}
}
