/*
 * Draws a list of child scene objects, each at the position given by its entry, optionally sorting
 * the list first. When this object is deinitialized, it deinitializes those children as well.
 */
using System;
using System.Collections.Generic;
using Evtero;
using Evtero.Scene.V2;
using Evtero.Models;
using Evtero.Graphics;

namespace ReelsEngine.ReelsSceneObjects
{
    public class IconsSceneObject : SceneObject, IReelsIconsObject
    {
        protected ColorCorrectionModel imageModel;

        public IconsSceneObject(Game game)
            : base(game)
        {
            imageModel = new ColorCorrectionModel();
            // The color model's world parameters are computed once here, and the same instance is
            // passed to every child update.
            imageModel.CalculateWorldParams();

            this.DrawableIcons = new List<IconsInfo>();
        }

        public IComparer<IconsInfo> IconDrawOrderComparer { get; set; }

        public List<IconsInfo> DrawableIcons { get; set; }

        protected override void DrawSelf(GameTime time, RenderSupport renderSupport)
        {
            if (DrawableIcons == null)
            {
                return;
            }

            if (IconDrawOrderComparer != null)
            {
                // The sort happens in place on every draw, so the owner of the list also sees the
                // new order.
                DrawableIcons.Sort(IconDrawOrderComparer);
            }

            int iconCount = DrawableIcons.Count;
            for (int i = 0; i < iconCount; i++)
            {
                SceneObject sceneObj = DrawableIcons[i].Icon;

                if (sceneObj != null)
                {                    
                    // Each child is positioned from its entry and updated with this object's
                    // transform as parent before it draws; entries with a null icon are skipped.
                    sceneObj.TransformModel.Position = DrawableIcons[i].Position;
                    sceneObj.Update(time, this.TransformModel, imageModel, EmptyModelCollection);
                    sceneObj.Draw(time, renderSupport);
                }
            }
        }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();

            var count = DrawableIcons == null ? 0 : DrawableIcons.Count;
            for(var i = 0; i < count; i++)
            {
                var icon = DrawableIcons[i].Icon;
                if (icon != null)
                {
                    icon.Deinitialize();
                }
            }
        }
    }
}
