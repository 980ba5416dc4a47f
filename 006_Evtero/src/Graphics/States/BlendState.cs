namespace Evtero.Graphics.States
{
    /// <summary>
    /// Device object made from a <see cref="BlendDescription"/>; the device subclasses it.
    /// </summary>
    public abstract class BlendState : GraphicsObject
    {
        public readonly BlendDescription Description;

        protected BlendState(IGraphicsDevice device, BlendDescription description)
            : base(device)
        {
            Description = description;
        }
    }
}
