/*
 * A value-type bundle of the six states a batch is drawn with. Copies are independent, which the
 * state stack relies on.
 */
using Evtero.Graphics.States;

namespace Evtero.Graphics.Batching
{
    public struct BatchStates
    {
        public BlendState BlendState;
        public SamplerState SamplerState;
        public RasterizerContext RasterizerContext;
        public StencilState StencilState;
        public ProjectionState ProjectionState;
        public Effect Effect;

        /// <summary>
        /// Every state must match by ==. The effect also matches through its own Equals when it is
        /// non-null.
        /// </summary>
        public bool Equals(BatchStates other)
        {
            return BlendState == other.BlendState &&
                   (Effect == other.Effect || (Effect != null && Effect.Equals(other.Effect))) &&
                   ProjectionState == other.ProjectionState && StencilState == other.StencilState &&
                   SamplerState == other.SamplerState && RasterizerContext == other.RasterizerContext;
        }
    }
}
