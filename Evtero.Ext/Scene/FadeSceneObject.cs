using System;
using Evtero.Events;
using Evtero.Graphics;
using Evtero.Scene.V2;

namespace Evtero.Ext.Scene
{
    /// <summary>
    /// Darkens the root's area under its children by Fade (0 to 1) and, while touchable, takes every
    /// touch, so nothing under it can be touched.
    /// </summary>
    public class FadeSceneObject : SceneObject
    {
        public float Fade;
        public bool FadeEnabled = true;

        public FadeSceneObject(Game game, float fade) : base(game)
        {
            Fade = fade;
            IsTouchable = true;
        }

        public override void DispatchEvent(Event e)
        {
            var touchEvent = e as AbstractTouchEvent;
            if (IsTouchable && touchEvent != null)
            {
                OnTouch(touchEvent);
            }
        }

        protected override void DrawSelf(GameTime time, RenderSupport renderSupport)
        {
            var size = Root.Size;
            if (!FadeEnabled || Fade <= 0 || size.Width == 0 || size.Height == 0)
            {
                return;
            }

            var texture = renderSupport.TextureManager.GetResource(new TextureDescription { Color = Color.Black, Size = new Size(1, 1), Premultiplied = true });
            var color = new Color { A = (byte)(Math.Min(Fade, 1f) * 255), R = 0, G = 0, B = 0 };
            renderSupport.QuadBatch.BeginBatch(texture, 1);
            renderSupport.QuadBatch.AddTexture(texture, new RectangleF(0, 0, size.Width, size.Height), Rectangle.Empty, Vector2D.Zero, Matrix2D.Identity, color);
        }
    }
}
