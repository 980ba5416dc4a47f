/*
 * Pairs a model index with the rectangle where that item is drawn.
 */
namespace Evtero.MVC {
  public struct VisualIndex {
    public RectangleF VisualRect;
    public Index Index;

    public VisualIndex(Index index, RectangleF rect) {
      Index = index;
      VisualRect = rect;
    }
  }
}
