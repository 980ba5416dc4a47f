/*
 * Draws prospect reel icons in a custom layering order. Each frame, both scene objects sort
 * DrawableIcons by X, then by the draw-order comparer, then pass them through
 * AdditionalSortForStack, and draw them in the resulting list order. IconComparer ranks icon ids
 * by the priority groups it is built with and breaks ties by Y. The animated variant differs only
 * in copying the icon scale just for icons with a "repeated" action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtero;
using Evtero.Graphics;
using Evtero.Scene.V2;
using ReelsEngine.ReelsSceneObjects;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
    public class FruitnadoProspectIconsSceneObject : SOLMETOR.Infra.ProspectIconsSceneObject
    {
        public FruitnadoProspectIconsSceneObject(Game game) : base(game)
        {}

        protected override void DrawSelf(GameTime time, RenderSupport renderSupport)
        {
            if (DrawableIcons == null)
            {
                return;
            }
            // Sorting happens only when a comparer is set; otherwise icons draw in their current
            // list order.
            if (IconDrawOrderComparer != null)
            {
                DrawableIcons.Sort((a, b) => a.Position.X.CompareTo(b.Position.X));
                DrawableIcons.Sort(IconDrawOrderComparer);
                AdditionalSortForStack(DrawableIcons, IconDrawOrderComparer);
            }
            var count = DrawableIcons.Count;
            for (int i = 0; i < count; ++i)
            {
                var item = DrawableIcons[i].Icon;
                if (item != null)
                {
                    // Scale and position come from the sorted entry each frame, then Update
                    // applies this scene object's transform and image model before Draw.
                    item.TransformModel.Scale = DrawableIcons[i].Scale;
                    item.TransformModel.Position = DrawableIcons[i].Position;
                    item.Update(time, TransformModel, imageModel, SceneObject.EmptyModelCollection);
                    item.Draw(time, renderSupport);
                    
                }
            }
        }

        /// <summary>
        /// Within a run of three consecutive id-0 icons, swaps the second and third. It runs only
        /// when the comparer is an IconComparer with priorities. Example: ids [0a, 0b, 0c, 5]
        /// become [0a, 0c, 0b, 5]; a run of four zeros is swapped at i = 0 and again at i = 1,
        /// giving [0a, 0c, 0d, 0b]. The i + 3 &lt;= count test keeps i + 2 in range.
        /// </summary>
        public static void AdditionalSortForStack(List<IconsInfo> drawableIcons, IComparer<IconsInfo> iconDrawOrderComparer)
        {
            if ((iconDrawOrderComparer as IconComparer)?.IconsPriorities != null)
            {
                var count = drawableIcons.Count;
                for (int i = 0; i < count; i++)
                {
                    if (drawableIcons[i].Icon != null && drawableIcons[i].Id == 0 && i + 3 <= count)
                    {
                        if (drawableIcons[i].Id == drawableIcons[i + 1].Id && drawableIcons[i].Id == drawableIcons[i + 2].Id)
                        {
                            var temp = drawableIcons[i + 2];
                            drawableIcons[i + 2] = drawableIcons[i + 1];
                            drawableIcons[i + 1] = temp;
                        }
                    }
                }
            }
        }
    }

    public class FruitnadoProspectAnimIconsSceneObject : SOLMETOR.Infra.ProspectAnimIconsSceneObject
    {
        public FruitnadoProspectAnimIconsSceneObject(Game game) : base(game)
        {
        }

        protected override void DrawSelf(GameTime time, RenderSupport renderSupport)
        {
            if (DrawableIcons == null)
            {
                return;
            }
            if (IconDrawOrderComparer != null)
            {
                DrawableIcons.Sort((a, b) => a.Position.X.CompareTo(b.Position.X));
                DrawableIcons.Sort(IconDrawOrderComparer);
                FruitnadoProspectIconsSceneObject.AdditionalSortForStack(DrawableIcons, IconDrawOrderComparer);
            }
            var count = DrawableIcons.Count;
            for (int i = 0; i < count; ++i)
            {
                var item = DrawableIcons[i].Icon;
                if (item != null)
                {
                    Evtero.Actions.Interval.AbstractIntervalAction action;
                    // Scale is copied only for icons that have a "repeated" action; other icons
                    // keep their own scale, while position is always copied.
                    if (item.Actions.TryGetValue("repeated", out action))
                    {
                        item.TransformModel.Scale = DrawableIcons[i].Scale;
                    }
                    item.TransformModel.Position = DrawableIcons[i].Position;
                    item.Update(time, TransformModel, imageModel, SceneObject.EmptyModelCollection);
                    item.Draw(time, renderSupport);

                }
            }
        }
    }

    public class IconComparer : IComparer<IconsInfo>
    {
        private IEnumerable<IEnumerable<int>> _iconsPriorities;

        public IEnumerable<IEnumerable<int>> IconsPriorities
        { get { return _iconsPriorities; } }

        public IconComparer() { }
        public IconComparer(params IEnumerable<int>[] iconsPriorities)
        {
            _iconsPriorities = iconsPriorities.ToArray();
        }

        /// <summary>
        /// Returns the index of the first priority group containing the id, or Int32.MaxValue when
        /// no group contains it or no groups were given.
        /// </summary>
        private int GetPriority(int iconIndex)
        {
            int priorityValue = Int32.MaxValue;
            if (_iconsPriorities == null)
            {
                return priorityValue;
            }

            for (int i = 0; i < _iconsPriorities.Count(); i++)
            {
                if (_iconsPriorities.ElementAt(i).Contains(iconIndex))
                {
                    priorityValue = i;
                    break;
                }
            }
            return priorityValue;
        }
        /// <summary>
        /// Returns 1 when the first id has the smaller group index, so higher-priority ids sort
        /// later and are drawn later. Example: groups ({5}, {3}) give id 5 priority 0, id 3
        /// priority 1 and id 7 MaxValue, so ascending order is 7, 3, 5.
        /// </summary>
        private int CompareIndex(int firstIndex, int secondIndex)
        {
            int result = 0;
            if (GetPriority(firstIndex) < GetPriority(secondIndex))
            {
                result = 1;
            }
            else if (GetPriority(firstIndex) > GetPriority(secondIndex))
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Equal priorities fall back to Y, with larger Y sorting later; equal Y returns 0.
        /// </summary>
        public int Compare(IconsInfo x, IconsInfo y)
        {
            int result = CompareIndex(x.Id, y.Id);
            if (result == 0)
            {
                if (x.Position.Y > y.Position.Y)
                {
                    result = 1;
                }
                else if (x.Position.Y < y.Position.Y)
                {
                    result = -1;
                }
            }
            return result;
        }
    }
}
