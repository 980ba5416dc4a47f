/*
 * One mask: MaskFlags, texture, position, origin, Matrix2D transform and a source position.
 */
namespace Evtero.Graphics
{
    public interface IMask
    {
        MaskFlags MaskFlags { get; set; }

        Texture2D Texture { get; set; }
        Vector2D Position { get; set; }
        Vector2D Origin { get; set; }
        Matrix2D Transform { get; set; }
    
        Vector2D SourcePosition { get; set; }
    }
}
