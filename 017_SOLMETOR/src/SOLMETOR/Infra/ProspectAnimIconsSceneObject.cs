/*
 * Draws the icons in the inherited drawable list, first sorting that list in place when a
 * draw-order comparer is set. Each entry's position is written into its icon's transform, and its
 * scale only when the icon has an action stored under "repeated". The icon is then updated against
 * this object's transform and drawn. The render batch is flushed after each icon. Entries with a
 * null icon are skipped.
 */
using Evtero;
using Evtero.Actions.Interval;
using Evtero.Actions;
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Models;
using Evtero.Scene.V2;
using ReelsEngine.ReelsSceneObjects;
using Color = Evtero.Color;

namespace SOLMETOR.Infra
{
    public class ProspectAnimIconsSceneObject : IconsSceneObject
    {
        public ProspectAnimIconsSceneObject(Game game) : base(game)
        {
        }

        protected override void DrawSelf(GameTime time, RenderSupport renderSupport)
        {
            if (DrawableIcons == null)
                return;

            if (IconDrawOrderComparer != null)
                DrawableIcons.Sort(IconDrawOrderComparer);

            var n = DrawableIcons.Count;
            for (var i = 0; i < n; i++)
            {
                var icon = DrawableIcons[i].Icon;
                if (icon == null)
                    continue;

                AbstractIntervalAction repeatAction;
                // Icons without a "repeated" action keep the scale already on their transform;
                // only those with one are reset to the entry's scale each frame.
                if (icon.Actions.TryGetValue("repeated", out repeatAction))
                {
                    icon.TransformModel.Scale = DrawableIcons[i].Scale;
                }

                icon.TransformModel.Position = DrawableIcons[i].Position;

                icon.Update(time, TransformModel, imageModel, EmptyModelCollection);
                icon.Draw(time, renderSupport);

                // Flushing inside the loop sends each icon's batched drawing out before the next
                // icon is updated and drawn, rather than once per frame.
                renderSupport.BatchStateManager.Flush();
            }
        }
    }
}
