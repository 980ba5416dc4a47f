/*
 * Alignment and stretch enums, plus a text-line renderer contract that holds text layout settings
 * and draws into a quad batch using a position, origin, transform and colour.
 */
using Evtero.Graphics;
using Evtero.Text;
using Evtero.Graphics.Batching;

namespace Evtero.Renderers
{
  public enum HAlignment
  {
    None,

    Left,
    Center,
    Right,
  }

  public enum VAlignment
  {
    None,

    Top,
    Center,
    Bottom,
  }

  public enum StretchMode
  {
    None,

    Fill,
    Fit,
    Pan,

    Frame = None,
    /// <summary>
    /// Size has no initializer and follows Frame (0), so it equals 1, the same as Fill and Stretch.
    /// The enum therefore has only four distinct values, 0 to 3.
    /// </summary>
    Size,
    ProportionalSize = Fit,
    Stretch = Fill,
    Uniform = Fit,
    Keep = None,
    AlignBoth = None,
  }

  public enum StretchDirection
  {
    Both,
    DownOnly,
    UpOnly,
  }

  public interface ITextLineRenderer
  {
    bool Clip { get; set; }
    HAlignment HorizontalAlignment { get; set; }
    float LetterSpacing { get; set; }

    Size Size { get; set; }
    StretchDirection StretchDirection { get; set; }
    StretchMode StretchMode { get; set; }

    string Text { get; set; }
    SizeF TextBounds { get; }
    bool UseAdvance { get; set; }
    bool UseKerning { get; set; }
    VAlignment VerticalAlignment { get; set; }
    GlyphLine GlyphLine { get; }
    RenderGlyphLine RenderGlyphLine { get; }

    void Draw(
      Vector2D position,
      Vector2D origin, 
      Matrix2D transform,
      Color color,
      IQuadBatch quadBatch);
  }
}
