/*
 * Immediately is an alias of EveryFrame, so the two compare equal at 0.
 */
namespace Evtero.Renderers
{
  public enum ClearMode
  {
    EveryFrame,
    OneFrame,
    Immediately = EveryFrame
  }

  public enum RenderTargetRendererMode { EveryFrame, OneFrame }

  public interface IRenderTargetRenderer
  {
    void Render(GameTime time);
  }
}
