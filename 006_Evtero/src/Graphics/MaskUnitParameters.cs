/*
 * Struct passed by ref to SetMaskUnit1Params through SetMaskUnit4Params.
 */
namespace Evtero.Graphics
{
    public struct MaskUnitParameters
    {
        public Vector2D TextureInverseDimension;
        public Vector2D Position;
        public Vector2D Origin;
        public Matrix2D Transform;
    }
}
