/*
 * Eight float fields in two groups of four; IQuadBatch.AddGlyphs takes arrays of these.
 */
namespace Evtero.Graphics
{
    public struct RenderQuad
    {
        public float X1;
        public float Y1;
        public float X2;
        public float Y2;

        public float U1;
        public float V1;
        public float U2;
        public float V2;
    }
}
