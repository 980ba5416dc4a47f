/*
 * Converts raw panel positions into the game's coordinate system: it subtracts the viewport
 * offset, scales by the coordinate-system size over the viewport size, and adds the
 * coordinate-system origin.
 */
using Evtero.Graphics;

namespace Evtero.Input
{
    /// <summary>
    /// TouchPanelから得られるマウスの座標データを画面サイズに合わせた座標に変換します。
    /// TouchPanelから得られる座標データはディスプレイを基準とした座標であるため、
    /// ゲーム内の適切な座標に座標を変換します。
    /// </summary>
    public class TouchTranslator : AbstractTouchTranslator
    {
        public RectangleF CoordinateSystem;
        public ViewPort ViewPort;

        public TouchTranslator(ITouchPanel touchPanel, RectangleF coordinateSystem, ViewPort viewPort)
            : base(touchPanel)
        {
            CoordinateSystem = coordinateSystem;
            ViewPort = viewPort;
        }

        protected override Point TranslatePoint(Point point)
        {
            point.X -= ViewPort.Left;
            point.Y -= ViewPort.Top;
            // For example, with viewport left 100 and width 800 and a coordinate system at X 0
            // with width 400, X 500 becomes 400 and then 200. The int cast truncates any fraction.
            point.X = (int)(point.X*CoordinateSystem.Width/ViewPort.Width + CoordinateSystem.X);
            point.Y = (int)(point.Y*CoordinateSystem.Height/ViewPort.Height + CoordinateSystem.Y);
            return point;
        }
    }
}
