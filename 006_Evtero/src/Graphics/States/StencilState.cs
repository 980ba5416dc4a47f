namespace Evtero.Graphics.States
{
    /// <summary>
    /// Device object made from a <see cref="StencilDescription"/>; the device subclasses it.
    /// </summary>
    public abstract class StencilState : GraphicsObject
    {
        public readonly StencilDescription Description;

        protected StencilState(IGraphicsDevice device, StencilDescription description)
            : base(device)
        {
            Description = description;
        }
    }
}
