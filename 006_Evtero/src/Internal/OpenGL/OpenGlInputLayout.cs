/*
 * Builds the GL view of a vertex layout once, at construction. For each element it asks the
 * program for the attribute location and pairs it with the element's format, offset, slot and
 * step; the description's stride array is kept by reference.
 */
using Evtero.Graphics;
using Evtero.Graphics.VertexLayout;

namespace Evtero.Internal.OpenGL
{
    internal class OpenGlInputLayout : InputLayout
    {
        public readonly OpenGlInputElement[] Elements;
        public readonly int[] Stride;
        public OpenGlInputLayout(IGraphicsDevice device, LayoutDescription description, AbstractProgram program) : base(device, description, program)
        {
            Stride = description.Stride;
            VertexElement[] vertexElements = description.Elements;
            
            Elements = new OpenGlInputElement[vertexElements.Length];

            for (int i =0; i < vertexElements.Length; i++)
            {
                VertexElement element = vertexElements[i];
                // The program must be an OpenGlShaderProgram, or this cast throws
                // InvalidCastException.
                int location = ((OpenGlShaderProgram) program).VertexElementLocation(element);
                Elements[i] = new OpenGlInputElement(location, element.Format, element.Offset, element.Slot, element.Step);
            }
        }

        /// <summary>
        /// The layout owns no GL objects, so context loss and restore need no work here.
        /// </summary>
        protected override void OnContextLost()
        {
        }

        protected override void OnContextReady()
        {
        }
    }
}
