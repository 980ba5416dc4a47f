namespace Evtero.Graphics.States
{
    /// <summary>
    /// Device object made from a <see cref="SamplerDescription"/>; the device subclasses it.
    /// </summary>
    public abstract class SamplerState : GraphicsObject
    {
        public readonly SamplerDescription Description;

        protected SamplerState(IGraphicsDevice device, SamplerDescription description)
            : base(device)
        {
            Description = description;
        }
    }
}
