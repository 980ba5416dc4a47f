/*
 * Scene object that, after its normal scene update, calls Update with the frame time on each
 * object passed to its constructor, in the order given.
 */
using Evtero;
using Evtero.Models;
using Evtero.Scene.V2;

namespace SOLMETOR.Infra
{
    class UpdatableSceneObject : SceneObject
    {
        private readonly IUpdateable[] _updateable;

        public UpdatableSceneObject(Game game, params IUpdateable[] updateable) : base(game)
        {
            // The params array is kept as passed; with no extra constructor arguments it is empty,
            // and Update runs only the base step.
            _updateable = updateable;
        }

        public override void Update(GameTime time, TransformModel transformModel, ColorCorrectionModel colorModel, AbstractModel[] customModels)
        {
            base.Update(time, transformModel, colorModel, customModels);

            for (int i = 0; i < _updateable.Length; i++)
            {
                _updateable[i].Update(time);
            }
        }
    }
}
