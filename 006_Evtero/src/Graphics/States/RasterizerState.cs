namespace Evtero.Graphics.States
{
    /// <summary>
    /// Device object made from a <see cref="RasterizerDescription"/>; the device subclasses it.
    /// </summary>
    public abstract class RasterizerState : GraphicsObject
    {
        public readonly RasterizerDescription Description;

        protected RasterizerState(IGraphicsDevice device, RasterizerDescription description)
            : base(device)
        {
            Description = description;
        }
    }
}
