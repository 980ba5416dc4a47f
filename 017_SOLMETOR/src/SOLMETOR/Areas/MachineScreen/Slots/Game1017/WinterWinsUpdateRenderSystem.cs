/*
 * Draws the reel icons each frame with a sine-based squash and shift that depends on each icon's
 * position within one slot height. Every Update empties the drawable lists of the static and the
 * animated icon render objects. It then refills them from entities that carry drawable, position
 * and reel components. Visible entities whose drawable id is not -1 are placed and scaled. Those
 * without a running animation go only to the static list, and those with one go to the animated
 * list. Animated icon 0 also goes to the static list.
 */
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using Evtero.Actions.Interval;
using Evtero.Entities;
using Evtero.Utils;
using ReelsEngine;
using ReelsEngine.Components;
using System;
using Evtero.Models;
using ReelsEngine.ReelsSceneObjects;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1017
{
    class WinterWinsUpdateRenderSystem:ClassicUpdateRenderSystem
    {
        /// <summary>
        /// Component indexes and the filter are looked up once in the constructor and reused every
        /// frame.
        /// </summary>
        private Filter filter;
        private Index drawIndex;
        private Index posIndex;
        private Index reelIndex;
        private Index visibleIndex;
        private Index animationIndex;
        private Index velocityIndex;

        /// <summary>
        /// Kept from the constructor; its Array is read afresh at the start of each Update.
        /// </summary>
        private IArrayHolder<Entity> drawable;
        private readonly InternalReelsConfig _config;
        private readonly IIconModel _iconModel;
        private ReelsEngine.ReelsSceneObjects.IReelsIconsObject iconRenderObject;
        private ReelsEngine.ReelsSceneObjects.IReelsIconsObject animIconRenderObject;

        public WinterWinsUpdateRenderSystem(Engine entitiesEngine, InternalReelsConfig config,
            ClassicIconModel iconModel, IReelsIconsObject iconRenderObject,
            IReelsIconsObject animIconRenderObject) : base(entitiesEngine, config, iconModel, iconRenderObject, animIconRenderObject)
        {
            _config = config;
            _iconModel = iconModel;
            this.iconRenderObject = iconRenderObject;
            this.animIconRenderObject = animIconRenderObject;

            drawIndex = entitiesEngine.GetComponentIndex(ComponentNames.DrawableIndex);
            posIndex = entitiesEngine.GetComponentIndex(ComponentNames.Position);
            reelIndex = entitiesEngine.GetComponentIndex(ComponentNames.ReelIndex);
            animationIndex = entitiesEngine.GetComponentIndex(ComponentNames.DrawAnimation);
            visibleIndex = entitiesEngine.GetComponentIndex(ComponentNames.Visible);
            velocityIndex = entitiesEngine.GetComponentIndex(ComponentNames.Velocity);

            filter = entitiesEngine.GetFilterByIndex(drawIndex, posIndex, reelIndex);
            drawable = entitiesEngine.GetEntities(filter);
        }

        public override void Update(GameTime time)
        {
            var entities = drawable.Array;

            // Both lists are cleared every frame, so an icon appears only if this pass adds it
            // again.
            if (animIconRenderObject.DrawableIcons.Count>0)
            {
                animIconRenderObject.DrawableIcons.Clear();
            }

            if (iconRenderObject.DrawableIcons.Count > 0)
            {
                iconRenderObject.DrawableIcons.Clear();
            }

            for (uint i = 0; i < entities.Length; i++)
            {
                if (entities[i].Get<bool>(visibleIndex))
                {
                    int id = entities[i].Get<int>(drawIndex);
                    if (id != -1)
                    {
                        int reel = entities[i].Get<int>(reelIndex);

                        var velocity = entities[i].Get<Vector2D>(velocityIndex);

                        Vector2D pos = entities[i].Get<Vector2D>(posIndex);

                        Vector2D scnPos;

                        // A stopped icon is drawn at whole coordinates, cut toward zero by the int
                        // cast. A moving icon keeps its fractional position.
                        if (Vector2D.Zero.Equals(velocity))
                        {
                            scnPos = new Vector2D((int)pos.X, (int)pos.Y);
                        }
                        else
                        {
                            scnPos = pos;
                        }

                        // t is the position as a fraction of one slot height. scale = sin(t·π) is
                        // 0 at t = 0 and 1 at t = 0.5, and it turns negative beyond t = 1.
                        var t = pos.Y / (_config.SlotSize.Y);

                        float scale = (float)Math.Sin(t * Math.PI);

                        // Each axis shrinks by its SinScale times (1 − scale). Example: SlotSize.Y
                        // 100, pos.Y 25 and SinScaleX 0.2 give t = 0.25, scale ≈ 0.707 and an X
                        // scale of ≈ 0.941.
                        Vector2D scale2d = new Vector2D(1 + (_config.SinScaleX * (scale - 1)), 1 + _config.SinScaleY * (scale - 1));

                        // The shift grows as scale falls and flips sign past the middle of the
                        // slot. With SinOffset 10, pos.Y 25 adds about 2.93 to Y and pos.Y 75
                        // subtracts about 2.93.
                        float sinOffset = _config.SinOffset * (1 - scale);

                        if (t > 0.5f)
                            sinOffset = -sinOffset;

                        scnPos.Y += sinOffset;
                        // A null animation means the icon is idle and is drawn only through the
                        // static render object.
                        if (entities[i].Get<AbstractIntervalAction>(animationIndex) == null)
                        {
                            var iconInfo = new IconsInfo()
                            {
                                Icon = GetIcon(entities[i], reel, id),
                                Id = id,
                                Position = scnPos,
                                Scale = scale2d
                            };
                            iconRenderObject.DrawableIcons.Add(iconInfo);
                        }
                        else
                        {
                            //draw all scatter icon by above gap
                            if (id == 0)
                            {
                                var iconInfo = new IconsInfo()
                                {
                                    Icon = GetIcon(entities[i], reel, id),
                                    Id = id,
                                    Position = scnPos,
                                    Scale = scale2d
                                };
                                iconRenderObject.DrawableIcons.Add(iconInfo);
                            }

                            // The animated copy uses the animated icon variant, selected by
                            // GetIcon's fourth argument.
                            var animIconInfo = new IconsInfo()
                            {
                                Icon = GetIcon(entities[i], reel, id, true),
                                Id = id,
                                Position = scnPos,
                                Scale = scale2d
                            };
                            animIconRenderObject.DrawableIcons.Add(animIconInfo);
                        }
                    }
                }
            }
        }
    }
}
