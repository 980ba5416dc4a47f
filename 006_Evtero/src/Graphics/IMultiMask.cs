/*
 * Four mask slots, each with its own texture, position, origin and transform. MaskFlags uses
 * MultiMaskFlags bits per slot, and Mode is a MaskMode.
 */
namespace Evtero.Graphics
{
    public interface IMultiMask
    {
        MaskMode Mode { get; set; }
        MultiMaskFlags MaskFlags { get; set; }

        Texture2D Texture1 { get; set; }
        Vector2D Position1 { get; set; }
        Vector2D Origin1 { get; set; }
        Matrix2D Transform1 { get; set; }

        Texture2D Texture2 { get; set; }
        Vector2D Position2 { get; set; }
        Vector2D Origin2 { get; set; }
        Matrix2D Transform2 { get; set; }

        Texture2D Texture3 { get; set; }
        Vector2D Position3 { get; set; }
        Vector2D Origin3 { get; set; }
        Matrix2D Transform3 { get; set; }

        Texture2D Texture4 { get; set; }
        Vector2D Position4 { get; set; }
        Vector2D Origin4 { get; set; }
        Matrix2D Transform4 { get; set; }
  }
}
