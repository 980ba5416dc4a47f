/*
 * Draws the inherited drawable icons each frame, sorting the list in place first when a draw-order
 * comparer is set. Each entry's scale and position are copied into its icon's transform, and the
 * icon is updated against this object's transform and models, then drawn. Entries whose icon is
 * null are skipped, and the batch is not flushed between icons.
 */
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Models;
using Evtero.Scene.V2;
using ReelsEngine.ReelsSceneObjects;
using Color = Evtero.Color;


namespace SOLMETOR.Infra
{
    public class ProspectIconsSceneObject : IconsSceneObject
    {
        public ProspectIconsSceneObject(Game game) : base(game)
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


                // Scale is copied for every icon here, so any scale an icon's own actions set is
                // replaced by the entry's value.
                icon.TransformModel.Scale = DrawableIcons[i].Scale;
                icon.TransformModel.Position = DrawableIcons[i].Position;

                icon.Update(time, TransformModel, imageModel, EmptyModelCollection);
                icon.Draw(time, renderSupport);
            }
    }
    }
}
