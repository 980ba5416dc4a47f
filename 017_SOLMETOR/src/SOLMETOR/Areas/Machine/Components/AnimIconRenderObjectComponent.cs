/*
 * At initialization, creates the animated-icon scene object and places it at the position of the
 * scene node with id slot_start. It then attaches the object under anim_icons_holder and stores it
 * as GameEnvironment.AnimIconRenderObject.
 */
using Evtero;
using Evtero.Scene.V2;
using ReelsEngine.ReelsSceneObjects;

namespace SOLMETOR.Areas.Machine.Components
{
    public class AnimIconRenderObjectComponent : SlotComponentBase
    {
        protected readonly Game _game;

        public AnimIconRenderObjectComponent(Game game)
        {
            _game = game;
        }

        protected override void OnInitialize()
        {
            var slotStart = GameEnvironment.RootScene.BfSearch<SceneObject>("slot_start");
            var holder = GameEnvironment.RootScene.BfSearch<SceneObject>("anim_icons_holder");
            var animIcons = CreateIconSceneObject();

            animIcons.TransformModel.Position = slotStart.TransformModel.Position;
            holder.AddChild(animIcons);

            GameEnvironment.AnimIconRenderObject = animIcons;
        }

        /// <summary>
        /// Override to supply a different icons scene object; the base builds one from the game
        /// passed to the constructor.
        /// </summary>
        protected virtual IconsSceneObject CreateIconSceneObject()
        {
            return new IconsSceneObject(_game);
        }
    }
}
