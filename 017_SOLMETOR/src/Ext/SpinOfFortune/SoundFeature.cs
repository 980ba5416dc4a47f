/*
 * Exposes six streaming sound objects from this control's scene through read-only properties. The
 * constructor hands the root scene object and content manager to UIControl. InitializeComponents
 * then looks up each sound object by its id and stores it in a field. Until that method runs, the
 * fields keep their default null.
 */
using Evtero;
using SF.Common.UI;
using Evtero.Scene.V2;
using Evtero.Content;

namespace Ext.SpinOfFortune
{
    [SceneResource("Ext/SpinOfFortune/sceneSoundFeature.object")]
    public class SoundFeature : UIControl
    {
        /// <summary>
        /// Each property returns its field without copying, and InitializeComponents is the only
        /// code that assigns these fields.
        /// </summary>
        public StreamingSceneObject WheelSFXLoop { get { return _wheelSFXLoop; } }
        StreamingSceneObject _wheelSFXLoop;

        public StreamingSceneObject BonusLoop { get { return _bonusLoop; } }
        StreamingSceneObject _bonusLoop;

        public StreamingSceneObject VoBigMoney { get { return _voBigMoney; } }
        StreamingSceneObject _voBigMoney;

        public StreamingSceneObject IntroVoMusicSFX { get { return _introVoMusicSFX; } }
        StreamingSceneObject _introVoMusicSFX;

        public StreamingSceneObject BonusOutro { get { return _bonusOutro; } }
        StreamingSceneObject _bonusOutro;

        public StreamingSceneObject BonusIntro { get { return _bonusIntro; } }
        StreamingSceneObject _bonusIntro;

        public SoundFeature(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

        protected override void InitializeComponents()
        {
            // Each id string is the same as its property's name. The lookups are independent of
            // each other, so their order can change.
            _bonusLoop = _sceneObject.FindById<StreamingSceneObject>("BonusLoop");
            _wheelSFXLoop = _sceneObject.FindById<StreamingSceneObject>("WheelSFXLoop");
            _bonusIntro = _sceneObject.FindById<StreamingSceneObject>("BonusIntro");
            _bonusOutro = _sceneObject.FindById<StreamingSceneObject>("BonusOutro");
            _introVoMusicSFX = _sceneObject.FindById<StreamingSceneObject>("IntroVoMusicSFX");
            _voBigMoney = _sceneObject.FindById<StreamingSceneObject>("VoBigMoney");

            // The base initialization runs only after all six fields have been assigned.
            base.InitializeComponents();
        }
    }
}
