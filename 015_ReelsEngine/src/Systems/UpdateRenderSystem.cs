/*
 * Rebuilds both icon draw lists from entity state on every Update. Both lists are cleared first.
 * Every visible entity whose drawable id is not -1 then becomes an IconsInfo: it goes to the
 * animated list when it has a DrawAnimation action, and to the static list otherwise. The entity's
 * vertical place within the slot shapes a sine-based scale and vertical offset. GetIconInfo and
 * GetIcon are virtual, so subclasses can change how entries and their scene objects are built.
 */
using Evtero;
using Evtero.Actions.Interval;
using Evtero.Entities;
using Evtero.Scene.V2;
using Evtero.Utils;
using ReelsEngine.Components;
using ReelsEngine.ReelsSceneObjects;

namespace ReelsEngine.Systems
{
    public class UpdateRenderSystem : AbstractSystem
    {
        private Filter filter;
        private Index drawIndex;
        private Index posIndex;
        private Index reelIndex;
        private Index visibleIndex;
        private Index animationIndex;
        private Index velocityIndex;
        
        private IArrayHolder<Entity> drawable;

        private readonly InternalReelsConfig _config;
        private readonly IIconModel _iconModel;
        private IReelsIconsObject iconRenderObject;  
        private IReelsIconsObject animIconRenderObject;

        public UpdateRenderSystem(
            Engine entitiesEngine,
            InternalReelsConfig config,
            IIconModel iconModel,
            IReelsIconsObject iconRenderObject,
            IReelsIconsObject animIconRenderObject
        ) : base(entitiesEngine)
        {
            drawIndex = entitiesEngine.GetComponentIndex(ComponentNames.DrawableIndex);
            posIndex = entitiesEngine.GetComponentIndex(ComponentNames.Position);
            reelIndex = entitiesEngine.GetComponentIndex(ComponentNames.ReelIndex);
            animationIndex = entitiesEngine.GetComponentIndex(ComponentNames.DrawAnimation);
            visibleIndex = entitiesEngine.GetComponentIndex(ComponentNames.Visible);
            velocityIndex = entitiesEngine.GetComponentIndex(ComponentNames.Velocity);
            filter = entitiesEngine.GetFilterByIndex(drawIndex, posIndex, reelIndex);
            drawable = entitiesEngine.GetEntities(filter);
            _config = config;
            _iconModel = iconModel;
            this.iconRenderObject = iconRenderObject;
            this.animIconRenderObject = animIconRenderObject;
        }

        /// <summary>
        /// Update skips entities whose Visible component is false.
        /// </summary>
        public void SetVisible(Entity entity, bool isVisible)
        {
            entity.Set(visibleIndex, isVisible);
        }

        public override void Update(Evtero.GameTime time)
        {
            var entities = drawable.Array;
            if (animIconRenderObject.DrawableIcons.Count > 0)
            {
                animIconRenderObject.DrawableIcons.Clear();
            }

            if (iconRenderObject.DrawableIcons.Count > 0)
            {
                iconRenderObject.DrawableIcons.Clear();
            }
            
            var entitiesCount = entities.Length;
            for (uint e = 0; e < entitiesCount; e++)
            {
                Entity ent = entities[e];
                if (ent.Get<bool>(visibleIndex))
                {
                    var drawId = ent.Get<int>(drawIndex);
                    if (drawId != -1)
                    {
                        var reel = ent.Get<int>(reelIndex);

                        var currentVelocity = ent.Get<Vector2D>(velocityIndex);
                        var drawablePosition = ent.Get<Vector2D>(posIndex);
                        // A stationary icon is truncated to whole units, so (12.7, 40.3) becomes
                        // (12, 40); a moving icon keeps its fractional position.
                        var pos = currentVelocity.Equals(Vector2D.Zero)
                            ? new Vector2D((int)(drawablePosition.X), (int)(drawablePosition.Y))
                            : drawablePosition;

                        var action = entities[e].Get<AbstractIntervalAction>(animationIndex);

                        // Gives 0 at Y 0 and 1 when Y equals SlotSize.Y minus SymbolSize.Y,
                        // computed from the unsnapped position.
                        var relativeY = drawablePosition.Y/(_config.SlotSize.Y - _config.SymbolSize.Y);

                        var sinTrans = (float)System.Math.Sin(relativeY * System.Math.PI);

                        // Scale is 1 at relativeY 0.5, where sinTrans is 1, and shrinks by
                        // SinScale toward both ends. With SinScaleX 0.2 and relativeY 0, the X
                        // scale is 0.8.
                        Vector2D scale = new Vector2D(1 + _config.SinScaleX*(sinTrans - 1), 1 + _config.SinScaleY*(sinTrans - 1));

                        // The offset is zero in the middle, grows to SinOffset at both ends and
                        // flips sign past the middle. With SinOffset 10, relativeY 0.25 gives
                        // about 2.93 and 0.75 gives about -2.93.
                        var sinOffset = _config.SinOffset*(1 - sinTrans);
                        if (relativeY > 0.5f)
                        {
                            sinOffset = -sinOffset;
                        }
                       
                        // The offset is applied to pos, the position passed on to the draw list.
                        pos.Y += sinOffset;

                        // The action is handed to GetIconInfo only for the animated list, and the
                        // base GetIconInfo does not store it.
                        if (action == null)
                        {
                            var iconInfo = GetIconInfo(ent, reel, drawId, pos, scale, animated: false);
                            iconRenderObject.DrawableIcons.Add(iconInfo);
                        }
                        else
                        {
                            var iconInfo = GetIconInfo(ent, reel, drawId, pos, scale, animated: true, currentAction: action);
                            animIconRenderObject.DrawableIcons.Add(iconInfo);
                        }
                    }
                }
            }
        }

        protected virtual IconsInfo GetIconInfo(Entity entity, int reel, int drawId, Vector2D drawablePosition, Vector2D scale, bool animated, AbstractIntervalAction currentAction = null)
        {
            var iconInfo = new IconsInfo()
            {
                Icon = GetIcon(entity, reel, drawId, animated),
                Id = drawId,
                Position = drawablePosition,
                Scale = scale
            };

            return iconInfo;
        }

        /// <summary>
        /// Looks up the scene object in the icon model by reel, drawable id and the animated flag.
        /// </summary>
        protected virtual SceneObject GetIcon(Entity entity, int reel, int drawableId, bool animated = false)
        {
            return _iconModel.Icon(reel, drawableId, animated);
        }
    }
}
