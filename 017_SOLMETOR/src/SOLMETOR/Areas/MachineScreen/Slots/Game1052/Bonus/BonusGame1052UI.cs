/*
 * Drives the bonus wheel screen found under "Modes". It fills the sectors from given values and
 * spins the wheel through a RotatingSectors model. StartRotating hooks a per-frame update that
 * copies the model's angle onto wheel and pins, bends the lug inside each sector and clicks on
 * sector changes. StopRotating asks the model to stop on a sector, unhooks that update and
 * completes its task when the model reports the stop.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SOLMETOR.Core.RotatingSectors;
using Evtero.Actions;
using VDS.Areas.MachineScreen.Slots.Game1040.Bonus;

using SF.Common.Utils;
using BRITEVEX.Machines;

using Evtero.Ext;
using Evtero.Scene.V2;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1052.Bonus
{

	class BonusGame1052Ui
	{
		/// <summary>
		/// With 22 sectors each spans 360/22, about 16.36 degrees.
		/// </summary>
		private const int SectorsCount = 22;
		/// <summary>
		/// Sector values equal to these are shown as jackpot sectors instead of numbers.
		/// </summary>
		private const int MajorValue = 2000;
		private const int MinorValue = 1000;
		private const float LugMaxAngle = 30;

		private const string WheelContainerName = "Wheel";
		private const string AnimContainerName = "AnimContainer";
		private const string LugName = "Lug";

		private const string PinsName = "Pins";

		private const string JackpotPrizesContainerName = "JackpotPrizes";
		private const string JackpotPrizeName = "JackpotPrize{0}";
		private const string SectorName = "Sector{0}";

		private const string SectorTypeMajorEnabledName = "major_enable";
		private const string SectorTypeMinorEnabledName = "minor_enable";

		private const string SectorTypeMajorDisabledName = "major_disable";
		private const string SectorTypeMinorDisabledName = "minor_disable";

		private const string SectorTypeDefaultName = "default";

		private const string SectorDigitName = "Value{0}";

		private const string DisableJackpotsState = "disable_9";
		private const string EnableJackpotsState = "enable_9";

		private const string WheelWinState = "win_animation";
		private const string WheelStartState = "start_anim";

		private const string BonusAppearanceState = "appearance";
		private const string BonusDisappearanceState = "disappearance";
		private static string BonusLugClickSoundName = "SingleClick";

		private SceneObject _rootSo;

		private SceneObject _jackpotsSo;
		private SceneObject _wheelSo;
		private SceneObject _animContainerSo;

		private SceneObject _pinsSo;

		private SceneObject _lugSo;

		private readonly BonusSoundsLogic _soundsLogic;

		private RotatingSectors _wheelRotating;

		private readonly BetManager _betManager;
		/// <summary>
		/// Sector index from the previous frame, compared each frame to detect a crossing.
		/// </summary>
		private int _prevSector;
		private bool _bouncing;

		/// <summary>
		/// True while the wheel is not spinning; the lug is then held at 0.
		/// </summary>
		private bool _stoped;

		public BonusGame1052Ui(SceneObject sceneObject, BonusSoundsLogic soundsLogic, BetManager betManager)
		{
			_soundsLogic = soundsLogic;

		    _rootSo = sceneObject.FindById<SceneObject>("Modes");

            _betManager = betManager;

		    OnInitialize();
		}

		private void OnInitialize()
		{

            _jackpotsSo = _rootSo.FindById<SceneObject>(JackpotPrizesContainerName);
            _wheelSo = _rootSo.FindById<SceneObject>(WheelContainerName);
            _animContainerSo = _rootSo.FindById<SceneObject>(AnimContainerName);

            _lugSo = _rootSo.FindById<SceneObject>(LugName);
            _pinsSo = _rootSo.FindById<SceneObject>(PinsName);

			// Bounce limit is 360/22/8, about 2.05 degrees, an eighth of a sector.
			_wheelRotating = new RotatingSectors(new RotatingSectorsSettings
			{
				SectorsCount =  SectorsCount,
				Speed = 240,
				AcceleratingTime = TimeSpan.FromSeconds(1),
				StoppingTime = TimeSpan.FromSeconds(2),
				MinimalRunTime = TimeSpan.FromSeconds(2),
				BounceTime = TimeSpan.FromSeconds(2),
				BounceMaxAngle = 360.0f/SectorsCount/8
			});
			_stoped = true;
			_bouncing = false;

			_wheelRotating.OnBounce += () => _bouncing = true;

			_prevSector = 0;
		}

		private void SetSectorText(SceneObject sector, string text)
		{
			// Character i of the text goes to the renderer "Value{i}", one digit per renderer.
			for (int i = 0; i < text.Length; i++)
			{
				sector.FindById<TextRendererSceneObject>(string.Format(SectorDigitName, i)).EditedLine.Text = text[i].ToString();
			}
		}

		public async Task WaitBonusAppearing()
		{
			await _rootSo.WaitForAnimationComplete(BonusAppearanceState);
		    await _animContainerSo.WaitForAnimationComplete(WheelStartState);
		}

		public Task WaitBonusDisappearing()
		{
			return _rootSo.WaitForAnimationComplete(BonusDisappearanceState);
		}

		public void InitializeBonus(bool isJackpotEnabled, List<int> sectorsValues)
		{
			for (int i = 0; i < sectorsValues.Count; i++)
			{
				var sectorValue = sectorsValues[i];

				var sectorSceneObject = _wheelSo.FindById<SceneObject>(string.Format(SectorName, i));

			    // Jackpot sectors only get an enabled or disabled state; no text is written.
			    if (sectorValue == MajorValue)
			    {
			        sectorSceneObject.PostStateMachineEvent(isJackpotEnabled ? SectorTypeMajorEnabledName : SectorTypeMajorDisabledName);
			    }
			    else if (sectorValue == MinorValue)
                {
                    sectorSceneObject.PostStateMachineEvent(isJackpotEnabled ? SectorTypeMinorEnabledName : SectorTypeMinorDisabledName);
			    }
				else
				{
                    sectorSceneObject.PostStateMachineEvent(SectorTypeDefaultName);

                    // Other sectors show the value divided by the current line count, e.g. 500
                    // with 25 lines shows 20.
                    SetSectorText(sectorSceneObject, (sectorValue / _betManager.CurrentLines).ToString());
				}
			}

			_jackpotsSo.PostStateMachineEvent(isJackpotEnabled ? EnableJackpotsState : DisableJackpotsState);
		}

		public void SetJackpotValue(int jackpotId, double jackpotValue)
		{
			_jackpotsSo.FindById<TextRendererSceneObject>(string.Format(JackpotPrizeName, jackpotId)).EditedLine.Text = "$" + jackpotValue.ToCommaSeparatedString();
		}

		private void UpdateData(float gameTime)
		{
			// The frame time is treated as milliseconds.
			_wheelRotating.Update(TimeSpan.FromMilliseconds(gameTime));

			var angle = _wheelRotating.Angle;

			_wheelSo.TransformModel.Angle = angle;
			_pinsSo.TransformModel.Angle = angle;

            float delta = 360.0f / SectorsCount;

            float delta_lug = LugMaxAngle / delta;
            
			// rest becomes the angle inside the current sector: 40 degrees gives 40 - 2 × 16.36 ≈
			// 7.27, and the sector index below is 2.
			float rest = angle;

            while (rest > delta)
                rest -= delta;

            int prevAngle = (int)Math.Floor(angle / delta);

			// The lug turns backwards by 30/16.36 ≈ 1.83 per degree, so 7.27 gives about -13.3 and
			// a sector end nears -30.
			_lugSo.TransformModel.Angle = -rest * delta_lug;

			// When stopped, or when bouncing with the lug past -25, the lug snaps back to 0 and no
			// click plays.
			if (_stoped || (_bouncing && _lugSo.TransformModel.Angle < -25))
			{
				_lugSo.TransformModel.Angle = 0;
			}
			else if (prevAngle != _prevSector)
			{
				_soundsLogic.StartSound(BonusLugClickSoundName);
			}

		    // Stored even after a reset, so the same crossing is not clicked again on a later
		    // frame.
		    _prevSector = prevAngle;

		}

		public void StartRotating()
		{
			_stoped = false;
			// This frame handler is removed only by the stop callback in StopRotating.
			_rootSo.FramePulse.FramePulsate += UpdateData;
			_wheelRotating.Start();
		}

		public Task StopRotating(int sectorNumber)
		{
			var taskCompletionSource = new TaskCompletionSource<bool>();
			// The empty initial value lets the lambda below refer to itself so it can unsubscribe
			// from OnStop.
			Action stopAction = () => { };
			stopAction = () =>
			{
				_rootSo.FramePulse.FramePulsate -= UpdateData;
				_stoped = true;
				taskCompletionSource.TrySetResult(true);
				_bouncing = false;
				_wheelRotating.OnStop -= stopAction;
			};
			// Subscribing before Stop ensures the callback is attached when the model raises
			// OnStop.
			_wheelRotating.OnStop += stopAction;
			_wheelRotating.Stop(sectorNumber);

			return taskCompletionSource.Task;
		}

		public Task ShowWinAnimation()
		{
			return _animContainerSo.WaitForAnimationComplete(WheelWinState);
		}
	}
}
