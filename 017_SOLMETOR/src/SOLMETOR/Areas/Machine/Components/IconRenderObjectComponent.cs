/*
 * Creates the icons render object, places it at the position of the slot_start node, adds it under
 * icons_holder and publishes it as GameEnvironment.IconRenderObject.
 */
using ReelsEngine;
using ReelsEngine.ReelsSceneObjects;
using BRITEVEX.Machines;
using Evtero;
using Evtero.Scene.V2;

namespace SOLMETOR.Areas.Machine.Components
{
    public class IconRenderObjectComponent : SlotComponentBase
    {
        private readonly Game _game;

        public IconRenderObjectComponent(Game game)
        {
            _game = game;
        }

        protected override void OnInitialize()
        {
            // Both nodes are found by breadth-first search of the root scene. The icons copy
            // slot_start's position so they start where that marker sits.
            var slotStart = GameEnvironment.RootScene.BfSearch<SceneObject>("slot_start");
            var iconsHolder = GameEnvironment.RootScene.BfSearch<SceneObject>("icons_holder");

            var icons = CreateIconsSceneObject(_game);
            icons.TransformModel.Position = slotStart.TransformModel.Position;
            iconsHolder.AddChild(icons);

            GameEnvironment.IconRenderObject = icons;
        }

        protected virtual IconsSceneObject CreateIconsSceneObject(Game game) => new IconsSceneObject(_game);
    }
}
