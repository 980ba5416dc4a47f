/*
 * Game component that updates a manually registered list of scene objects on every frame pulse,
 * but only while Active is true; the constructor sets it to false. PulserUpdate turns the frame
 * delta into a GameTime. Update advances each registered object against its parent's transform and
 * color models, skipping objects that have no parent. Dispose unsubscribes from the frame pulse
 * and clears the list.
 */
using System;
using System.Collections.Generic;
using Evtero.Components;
using Evtero.Scene.V2;
using Evtero.Utils;

namespace BRITEVEX.Machines.UI
{
    public class TickableObject : GameComponent
    {
        private readonly List<SceneObject> _components;
        public TickableObject(Evtero.Game game)
            : base(game)
        {
            _components = new List<SceneObject>();
            Game.FramePulse.FramePulsate += PulserUpdate;
            Active = false;
        }

        private void PulserUpdate(float frameDelta)
        {
            // The delta is treated as milliseconds and clamped to 0 through 2000000000: -3 gives 0
            // and 16.7 gives 16.7 ms elapsed, while total time is always zero.
            var milliseconds = MathHelper.Clamp((double)frameDelta, 0, 2000000000);
            Update(new Evtero.GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(milliseconds)));
        }

        public void AddChild(SceneObject child)
        {
            if (child != null)
            {
                // Duplicates are not checked, so an object added twice is updated twice per frame;
                // RemoveChild removes one occurrence at a time.
                _components.Add(child);
            }
        }

        public void RemoveChild(SceneObject child)
        {
            if (child != null)
            {
                _components.Remove(child);
            }
        }

        public void RemoveChildren()
        {
            _components.Clear();
        }

        public override void Update(Evtero.GameTime time)
        {
            if (Active)
            {
                // Adding or removing children from inside a child's update would change the list
                // during this foreach and throw.
                foreach (var child in _components)
                {
                    var parent = child.Parent;
                    if (parent != null)
                        child.Update(time, parent.TransformModel, parent.ColorCorrectionModel, SceneObject.EmptyModelCollection);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Game.FramePulse.FramePulsate -= PulserUpdate;
                _components.Clear();
            }
            base.Dispose(disposing);
        }

    }
}
