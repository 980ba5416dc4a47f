/*
 * Adds a lug to the inherited bonus wheel. Each frame it takes the wheel's angle within the
 * current sector, passes it to LugMoveLogic to get the lug's angle, and plays a click sound
 * whenever that logic raises OnClick. StartRotating attaches the click handler. A one-shot stop
 * handler created in StopRotating detaches it, unhooks the frame update and completes the returned
 * task.
 */
using System;
using System.Threading.Tasks;
using SOLMETOR.Areas.MachineScreen.Slots.Game1054.Bonus;
using Evtero.Ext;
using Evtero.Scene.V2;
using VDS.Areas.MachineScreen.Slots.Game1040.Bonus;

namespace VDS.Areas.MachineScreen.Slots.Game1039.Bonus
{
    class BonusGame1039Ui : VDS.Areas.MachineScreen.Slots.Game1040.Bonus.BonusGame1040Ui
    {
        private readonly SceneObject _rootSceneObject;
        private readonly BonusSoundsLogic _soundsLogic;
        private readonly int _sectorsCount;
        private LugMoveLogic _lugMoveLogic;
        private SceneObject _lugSo;
        private const string BonusLugClickSoundName = "SingleClick";
        private const string LugId = "Lug";

        public BonusGame1039Ui(SceneObject rootSceneObject, BonusSoundsLogic soundsLogic, int sectorsCount) : base(rootSceneObject, sectorsCount)
        {
            _rootSceneObject = rootSceneObject;
            _soundsLogic = soundsLogic;
            _sectorsCount = sectorsCount;
        }

        public override void Initialize()
        {
            base.Initialize();
            _lugSo = _rootSceneObject.FindById<SceneObject>(LugId);
            _lugMoveLogic = new LugMoveLogic(30, -3f, -12);
        }

        public override void StartRotating()
        {
            base.StartRotating();
            _lugMoveLogic.OnClick += OnLugClick;
        }

        public override Task StopRotating(int sectorNumber)
        {
            var tcs = new TaskCompletionSource<bool>();

            // Assigned a no-op first so the variable is definitely assigned before the lambda
            // below captures it; that lets the handler remove itself from OnStop.
            var stopAction = new System.Action(() => { });
            stopAction = () =>
            {
                _rootSceneObject.FramePulse.FramePulsate -= UpdateData;
                _prevAngle = WheelRotating.Angle + _prevAngle;
                tcs.TrySetResult(true);
                WheelRotating.OnStop -= stopAction;
                _lugMoveLogic.OnClick -= OnLugClick;
            };

            // Gives the forward distance in sectors, in the range 0 to count-1. With 22 sectors,
            // _prevSector 5 and target 2, it is (2 - 5 + 22) % 22 = 19. _prevSector then grows to
            // 24 without wrapping, and the modulo here absorbs that on the next call.
            var positiveDelta = (sectorNumber - _prevSector%_sectorsCount + _sectorsCount)%_sectorsCount;

            _prevSector = positiveDelta + _prevSector;
            WheelRotating.OnStop += stopAction;
            WheelRotating.Stop(positiveDelta);
            return tcs.Task;
        }

        protected override void UpdateData(float gameTime)
        {
            base.UpdateData(gameTime);

            var prizeAngle = WheelRotating.Angle;
            WheelObject.TransformModel.Angle = prizeAngle;
            var angle = 360f / WheelRotating.SectorsCount;
            // Gives the angle's offset inside its sector and keeps its sign. With 22 sectors, one
            // sector spans about 16.36 degrees, so 100 becomes 100 - 6 * 16.36 ≈ 1.82, and -100
            // becomes about -1.82.
            var ang = prizeAngle - ((int) Math.Floor(Math.Abs(prizeAngle) / angle))*angle * Math.Sign(prizeAngle);
            _lugMoveLogic.Update(ang);
            _lugSo.TransformModel.Angle = _lugMoveLogic.Angle;
        }

        private void OnLugClick()
        {
            _soundsLogic.StartSound(BonusLugClickSoundName);
        }
    }
}
