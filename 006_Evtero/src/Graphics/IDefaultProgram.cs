/*
 * Setters for the default program: a color, four color adjustment floats in one call, mask
 * parameters, four numbered mask units that each take a MaskUnitParameters, and a texture fix
 * vector. The parameter structs are passed by ref.
 */
namespace Evtero.Graphics
{
    public interface IDefaultProgram
    {
        void SetColor(ref ColorF color);
        void SetColorParams(float brightness, float contrast, float saturation, float hue);
        void SetMaskParameters(ref MaskParameters parameters);
        void SetMaskUnit1Params(ref MaskUnitParameters parameters);
        void SetMaskUnit2Params(ref MaskUnitParameters parameters);
        void SetMaskUnit3Params(ref MaskUnitParameters parameters);
        void SetMaskUnit4Params(ref MaskUnitParameters parameters);
        void SetTexFixVector(ref Vector2D vector);
    }
}
