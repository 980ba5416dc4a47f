/*
 * Holds, for one vertex attribute, the values that a GL vertex attribute pointer call takes:
 * location, component count, component type, normalization and byte offset, plus the slot and step
 * passed through from the layout. The constructor derives the count and type from the engine
 * VertexFormat.
 */
using Evtero.Graphics.VertexLayout;
using OpenTK.Graphics.ES20;
using VertexFormat = Evtero.Graphics.VertexLayout.VertexFormat;

namespace Evtero.Internal.OpenGL
{
    internal class OpenGlInputElement
    {
        readonly public int Location;
		readonly public int Size;
		readonly public int Offset;
        readonly public int Slot;
        readonly public int Step;
		readonly public VertexAttribPointerType Type;
		readonly public bool Normalized;

        public OpenGlInputElement(int location, VertexFormat format, int offset, int slot, int step)
        {
            Location = location;
            Offset = offset; 
            Slot = slot;
            Normalized = false;
            Step = step;
            // Color is four unsigned bytes with Normalized set, so values 0 to 255 reach the
            // shader as 0.0 to 1.0. An unhandled format leaves Type at its default and Size at 0.
            switch (format)
            {
                case VertexFormat.Vector2D:
                    Type = VertexAttribPointerType.Float;
                    Size = 2;
                    break;
                case VertexFormat.Color:
                    Type = VertexAttribPointerType.UnsignedByte;
                    Size = 4;
                    Normalized = true;
                    break;
                case VertexFormat.ColorF:
                    Type = VertexAttribPointerType.Float;
                    Size = 4;
                    break;
                case VertexFormat.Matrix2D:
                    Type = VertexAttribPointerType.Float;
                    Size = 4;
                    break;
                case VertexFormat.Vector4D:
                    Type = VertexAttribPointerType.Float;
                    Size = 4;
                    break;
            }
        }
    }
}
