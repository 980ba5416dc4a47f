/*
 * Base for backend input layouts. It pairs a vertex layout description with the program it is used
 * with.
 */
namespace Evtero.Graphics.VertexLayout
{
    public abstract class InputLayout : GraphicsObject
    {
        public readonly LayoutDescription Description;
        public readonly AbstractProgram Program;

        protected InputLayout(IGraphicsDevice device, LayoutDescription description, AbstractProgram program)
            : base(device)
        {
            Description = description;
            Program = program;
        }
    }
}
