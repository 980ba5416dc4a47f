/*
 * Progress bar that has no drawing of its own. It plays interval actions found by ActionId to a
 * point set by a Numeric value and raises ValueChange whenever the Numeric reports a change. The
 * actions are collected when the bar initializes. After that, each value change restarts every
 * action and steps it to the new point.
 */
using System;
using System.Collections.Generic;

using Evtero.Utils;
using Evtero.Components;
using Evtero.Actions.Interval;
using Evtero.Scene.V2.Builders.V2;

namespace Evtero.Scene.V2.Widgets {

    public class ProgressBar: SceneObject {

        public event Action<float> ValueChange;

        public String ActionId;

        public readonly Numeric Numeric;

        public readonly static new PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public override PropertyMap GetPropertyMap() {
            return PropertyMap;
        }

        /// <summary>
        /// Min, Value and Max are forwarded to Numeric, with defaults of 0, 0 and 1. Base
        /// scene-object properties are appended afterwards.
        /// </summary>
        protected static new PropertyMap RegisterProperties(PropertyMap map) {
            map.Register<ProgressBar, String>("ActionId",
                delegate(ProgressBar o, String v) {
                    o.ActionId = v;
                },
                delegate(ProgressBar o) {
                    return o.ActionId;
                },
                null);
            map.Register<ProgressBar, float>("Min",
                delegate(ProgressBar o, float v) {
                    o.Numeric.Min = v;
                },
                delegate(ProgressBar o) {
                    return o.Numeric.Min;
                },
                0);
            map.Register<ProgressBar, float>("Value",
                delegate(ProgressBar o, float v) {
                    o.Numeric.Value = v;
                },
                delegate(ProgressBar o) {
                    return o.Numeric.Value;
                },
                0);
            map.Register<ProgressBar, float>("Max",
                delegate(ProgressBar o, float v) {
                    o.Numeric.Max = v;
                },
                delegate(ProgressBar o) {
                    return o.Numeric.Max;
                },
                1);
            return SceneObject.RegisterProperties(map);
        }

        /// <summary>
        /// Max is set to 1 here to match the registered default. The ValueChange subscription lives
        /// as long as the Numeric does.
        /// </summary>
        public ProgressBar(Game game): base(game) {
            _actions = new List<AbstractIntervalAction>();
            Numeric = new Numeric();
            Numeric.Max = 1;
            Numeric.ValueChange += OnValueChange;
        }

        /// <summary>
        /// Actions are gathered only when ActionId is set, and they are brought to the current
        /// value straight away. Value changes made before initialization update no actions, because
        /// the list is still empty.
        /// </summary>
        protected override void OnInitialize() {
            base.OnInitialize();
            if (!String.IsNullOrEmpty(ActionId)) {
                BuildersHelper.CollectSingleAction(this, ActionId, _actions);
                SetActionState(Numeric.Min, Numeric.Value, Numeric.Max);
            }
        }

        protected void OnValueChange(float min, float value, float max) {
            SetActionState(min, value, max);
            if (ValueChange != null) {
                ValueChange(value);
            }
        }

        /// <summary>
        /// Each action is restarted with Begin and then stepped to the value Numeric.Scale gives
        /// for the range from 0 to that action's duration in milliseconds. The range is recomputed
        /// for each action, because durations can differ.
        /// </summary>
        protected void SetActionState(float min, float value, float max) {
            for (int i = _actions.Count, j = 0; j < i; j += 1) {
                float v = Numeric.Scale(0, _actions[j].DurationInMilliseconds);
                _actions[j].Begin();
                _actions[j].Step(v);
            }
        }

        private readonly List<AbstractIntervalAction> _actions;
    }
}
