/*
 * Turns a local scissor rectangle into a world-space bounding rectangle through a TransformModel,
 * then into viewport pixels for a rasterizer description.
 */
using Evtero.Graphics.States;
using Evtero.Utils;

namespace Evtero.Models {
  public class RasterizerModel {
    private Rectangle _scissor;

    public RasterizerModel() {
      Dirty = true;
    }

    public Rectangle Scissor {
      get {
        return _scissor;
      }
      set {
        _scissor = value;
        Dirty = true;
      }
    }

    public RectangleF WorldScissor;
    public bool ScissorEnable;
    public bool Dirty;

    public void Calculate(TransformModel model) {
      var worldDirty = (byte)(model.WorldDirty & 1);
      // Recomputes only when the scissor changed or bit 0 of the transform's WorldDirty is set.
      // Dirty is cleared either way.
      if (Dirty || worldDirty != 0)
        RectangleF.BoundingRectangle(ref model.worldPosition, ref model.origin, ref _scissor, ref model.worldTransform, out WorldScissor);
      Dirty = false;
    }

    public void ApplyToDescription(RectangleF projection, ref RasterizerContextDescription description) {
      var scissor = WorldScissor;
      // Shifts the rectangle by the projection origin, then scales it by viewport size over
      // projection size. For example, projection (0,0,200,100), a 400 by 200 viewport at (0,0) and
      // world scissor (50,25,20,10) give (100,50,40,20). Position is rounded and size is
      // truncated.
      scissor.X -= projection.X;
      scissor.Y -= projection.Y;
      var viewport = description.ViewPort;
      var scaleX = viewport.Width / projection.Width;
      var scaleY = viewport.Height / projection.Height;
      description.Scissor = new Rectangle(
        MathHelper.Round(scissor.X * scaleX + viewport.Left),
        MathHelper.Round(scissor.Y * scaleY + viewport.Top),
        (int)(scissor.Width * scaleX),
        (int)(scissor.Height * scaleY));
      description.ScissorTestEnable = ScissorEnable;
    }
  }
}
