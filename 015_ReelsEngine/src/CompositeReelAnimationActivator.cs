/*
 * Presents a list of reel animation activators as a single activator. Start and Stop pass the same
 * parameters to each wrapped activator in list order. AnimationDuration reports the longest
 * duration among them. The list reference is stored as given, so later changes made to that list
 * are seen by the composite.
 */
using System.Collections.Generic;

namespace ReelsEngine
{
    public class CompositeReelAnimationActivator : IReelAnimationActivator
    {
        private readonly IList<IReelAnimationActivator> _wrapedActivators;

        public CompositeReelAnimationActivator(IList<IReelAnimationActivator> wrapedActivators)
        {
            _wrapedActivators = wrapedActivators;
        }

        /// <summary>
        /// The params array is used directly as the list. An array cast to IList has a fixed size,
        /// so adding to it later throws.
        /// </summary>
        public CompositeReelAnimationActivator(params IReelAnimationActivator[] wrapedActivators) : this((IList<IReelAnimationActivator>)wrapedActivators)
        {
        }

        public ReelEngine Engine { get; set; }

        public void Start(IReelActivatorParameters parameters)
        {
            foreach (var activator in _wrapedActivators)
            {
                activator.Start(parameters);
            }
        }

        public void Stop(IReelActivatorParameters parameters)
        {
            foreach (var activator in _wrapedActivators)
            {
                activator.Stop(parameters);
            }
        }

        /// <summary>
        /// Total duration is the longest of the parts, since the wrapped animations are started
        /// together. With no wrapped activators it is 0.
        /// </summary>
        public int AnimationDuration(IReelActivatorParameters parameters)
        {
            int result = 0;
            foreach (var activator in _wrapedActivators)
            {
                result = System.Math.Max(result, activator.AnimationDuration(parameters));
            }
            return result;
        }
    }
}
