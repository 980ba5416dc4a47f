using System.Collections.Generic;
using System.Linq;

using Evtero.Actions.Interval;
using ReelsEngine.BaseGame.Config;
using ReelsEngine;
using Evtero.Actions;
using Evtero.AudioPlayers;
using Evtero.Scene.V2;
using ReelsEngine.BaseGame;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Config;

namespace SOLMETOR.Areas.MachineScreen.Reels
{
	/// <summary>
	/// Модель логики антиципации. Класс для переопределения, чтобы внести изменения по анимации.
	/// </summary>
	public class ClassicAnticipationModel
	{
		/// <summary>
		/// Subscribes to ImmediatelyStop for the model's lifetime; the handler is never removed
		/// here, so the provider keeps this instance alive.
		/// </summary>
		public ClassicAnticipationModel(ReelEngine engine, IReelStateProvider reelStateProvider, IClassicAnticipationConfig anticipationConfig, bool isGameWithGaps)
		{
			_engine = engine;
			_reelStateProvider = reelStateProvider;
			_originalAnticipConfig = anticipationConfig;
			_isGameWithGaps = isGameWithGaps;
			_reelStateProvider.ImmediatelyStop += OnImmediatelyStop;
			this.InitializeAnticipData(anticipationConfig);
		}

		#region Прекращение анимации элемента

		protected virtual void OnImmediatelyStop()
		{
			_wasImmediatelyStop = true;
		}

		#endregion Прекращение анимации элемента

		#region Работа с параметрами
		
		protected virtual int GetAnticipationSpeed(int reel)
		{
			return _originalAnticipConfig.ReelsSpeeds[reel]; 
		}

		protected virtual int GetSpinDelay(int reel, bool isAccelerate, ISpinConfig spinConfig)
		{
			return isAccelerate ? _originalAnticipConfig.ReelsDelays[reel] : spinConfig.SpinStopDelay;
		}

		#endregion Работа с параметрами

		#region Определение логики антиципации

		/// <summary>
		/// Создает план остановки барабанов через менеджер Evtero
		/// </summary>
		/// <param name="viewReels">Барабаны для отображения</param>
		/// <param name="spinConfig">Конфиг вращения</param>
		/// <param name="soundModel">Модель звуков</param>
		/// <returns></returns>
		public virtual AbstractIntervalAction BuildAnticipatedSpinStopPlan(
			List<List<int>> viewReels,
			ISpinConfig spinConfig,
			IReelSoundModel soundModel
		)
		{
			// Cleared per plan so a previous spin's immediate stop does not mute this spin's
			// sounds.
			_wasImmediatelyStop = false;

			foreach (var anticipData in _anticipationConfig)
			{
				// Each condition accumulates state across reels, so it must start clean for every
				// spin.
				anticipData.Reset();
			}

			var actions = new List<AbstractIntervalAction>();

			var nextIsAccelerate = false;

			for (var reel = 0; reel < viewReels.Count; reel++)
			{
				var reelIndexClosure = reel;

				// The acceleration flag comes from the previous reel: reel N uses ReelsDelays[N]
				// only when reel N-1 triggered acceleration, otherwise SpinStopDelay.
				var delay = GetSpinDelay(reelIndexClosure, nextIsAccelerate, spinConfig);

				actions.Add(Delay(delay));

				var isAnticipate = false;

				nextIsAccelerate = false;

				// проверяем условия начала анимации (с учетом предыдущего барабана)
				foreach (var anticipData in _anticipationConfig)
				{
					// Conditions see the trimmed reels; with gaps, the first and last row of each
					// reel are dropped.
					anticipData.CheckCondition(reelIndexClosure, GetCorrectReels(viewReels));

					if (anticipData.IsAnticipation)
					{
						isAnticipate = true;

						actions.Add(
							AnticipationOperation(
								reelIndexClosure,
								GetCorrectReels(viewReels),
								CopyAnticipationData(anticipData),
								spinConfig,
								soundModel
							)
						);
					}

					if (anticipData.IsAcceleration)
					{
						nextIsAccelerate = true;

						actions.Add(
							AccelerationOperation(
								reelIndexClosure,
								GetCorrectReels(viewReels),
								CopyAnticipationData(anticipData),
								spinConfig,
								soundModel
							)
						);
					}
				}

				// The default stop sound plays only when no condition anticipated on this reel.
				if (!isAnticipate)
				{
					actions.Add(DefaultAnticipateOperation(reelIndexClosure, spinConfig, soundModel));
				}

				// When no condition asks the next reel to accelerate, the default operation stops
				// any running acceleration sound.
				if (!nextIsAccelerate)
				{
					actions.Add(DefaultAccelerateOperation(reelIndexClosure, spinConfig, soundModel));
				}

				// The stop uses the untrimmed reel, since the engine needs the full column
				// including gap rows.
				actions.Add(ReelStopAction(reelIndexClosure, viewReels[reelIndexClosure]));
			}

			// The sequence ends only after the engine reports all slots stopped.
			actions.Add(WaitForSlotStop(_engine));

			return new SequenceInterval(actions);
		}

		protected virtual AbstractIntervalAction ReelStopAction(int reel, List<int> winReel)
		{
			return new FuncIntervalAction(() => _engine.Stop(reel, winReel));
		}

		/// <summary>
		/// Задает анимацию, которая включается всегда если не включилась другая
		/// </summary>
		/// <param name="reel">Номер барабана</param>
		/// <param name="spinConfig">Конфиг вращения</param>
		/// <param name="soundModel">Модель звуков</param>
		/// <returns></returns>
		protected virtual AbstractIntervalAction DefaultAnticipateOperation(
			int reel,
			ISpinConfig spinConfig,
			IReelSoundModel soundModel
		)
		{
			// Runs when the sequence reaches it and only registers a handler; the sound plays
			// later when this reel actually stops.
			return new FuncIntervalAction(
				() => AddReelStopAction(
					reel,
					() =>
					{
						var defaultAnticipSound = soundModel.GetStopReelSound(0);

						if (defaultAnticipSound != null)
						{
							// Проигрывается при остановке каждого барабана, если не проиграны никакие антиципейты.
							// Для абстрактного слота — при остановке любого барабана.
							defaultAnticipSound.Stop();
							defaultAnticipSound.Play();
						}
					}
				)
			);
		}

		/// <summary>
		/// Задает анимацию ускорения, которая включается всегда если не включилась другая
		/// </summary>
		/// <param name="reel">Номер барабана</param>
		/// <param name="spinConfig">Конфиг вращения</param>
		/// <param name="soundModel">Модель звуков</param>
		/// <returns></returns>
		protected virtual AbstractIntervalAction DefaultAccelerateOperation(
			int reel,
			ISpinConfig spinConfig,
			IReelSoundModel soundModel
		)
		{
			return new FuncIntervalAction(
				() =>
					AddReelStopAction(
						reel,
						() =>
						{
							var accelerateSound = soundModel.GetReelAccelerationSound();
							var spinSound = soundModel.GetStartSpinSound();

							if (accelerateSound != null && spinSound != null)
							{
								// Проигрывается всегда при остановке каждого барабана, если не проигран другой вариант 
								// Для реал дилера — при остановке любого барабана.
								if (accelerateSound.Player.State == PlayerState.Playing ||
									accelerateSound.Player.State == PlayerState.Paused)
								{
									spinSound.Player.Volume = 1f;
									accelerateSound.Stop();
								}
							}
						}
					)
			);
		}

		/// <summary>
		/// Задает базовую анимацию антиципации для элемента
		/// </summary>
		/// <param name="reel">Номер барабана</param>
		/// <param name="viewReels">Элементы на барабанах</param>
		/// <param name="anticipData"></param>
		/// <param name="spinConfig">Конфиг вращения</param>
		/// <param name="soundModel">Модель звуков</param>
		/// <returns></returns>
		protected virtual AbstractIntervalAction AnticipationOperation(
			int reel,
			List<List<int>> viewReels,
			ClassicAnticipationData anticipData,
			ISpinConfig spinConfig,
			IReelSoundModel soundModel
		)
		{
			var result = new List<AbstractIntervalAction>
			{
				DefaultAnticipateOperation(reel, spinConfig, soundModel)
			};

			// The anticipation sound is added only if the stopped reel itself shows one of the
			// condition's icons.
			if (viewReels[reel].Any(icon => anticipData.Icons.Contains(icon)))
			{
				result.Add(
					new FuncIntervalAction(
						() =>
							AddReelStopAction(
								reel,
								() =>
								{
									var anticipationSound =
										soundModel.GetAnticipatorSound(
											anticipData.Reels.ToList().IndexOf(reel),
											anticipData.Id
										);

									// Если клиентский барабан остановится до того, как сервер присалл результат и мы сработаем return,
									// то могут остаться проигрываться звуки и со временем их будет слишком много.
									// Поэтому их надо останавливать здесь.
									// Наверное. 
									if (anticipationSound != null && !_wasImmediatelyStop)
									{
										// Проигрывается при появлении определенных элементов на барабане
										// когда указанное количество таких элементов появилось на определенных барабанах.
										anticipationSound.Stop();
										anticipationSound.Play();
									}
									// Если сработал return вместо остановки, то не запускаем звуки
								}
							)
					)
				);
			}

			return new SequenceInterval(result);
		}		
		
		/// <summary>
		/// Задает базовую анимацию ускорения для элемента
		/// </summary>
		/// <param name="reel">Номер барабана</param>
		/// <param name="viewReels">Элементы на барабанах</param>
		/// <param name="anticipData"></param>
		/// <param name="spinConfig">Конфиг вращения</param>
		/// <param name="soundModel">Модель звуков</param>
		/// <returns></returns>
		protected virtual AbstractIntervalAction AccelerationOperation(
			int reel,
			List<List<int>> viewReels,
			ClassicAnticipationData anticipData,
			ISpinConfig spinConfig,
			IReelSoundModel soundModel
		)
		{
			AbstractIntervalAction result = new EmptyIntervalAction();

			var accelerateSound = soundModel.GetReelAccelerationSound();

			if (anticipData.IsAcceleration && accelerateSound != null)
			{
				result = new FuncIntervalAction(
					() =>
						AddReelStopAction(
							reel,
							() =>
							{
								var spinSound = soundModel.GetStartSpinSound();

								// Проигрывается при ускорении определенных барабанов, 
								// когда указанное количество определенных  элементов появилось на определенных барабанах.
								if (reel < viewReels.Count - 1 && !_wasImmediatelyStop)
								{
									// Spin sound is lowered while acceleration plays over it.
									if (spinSound != null)
										spinSound.Player.Volume = 0.8f;
									accelerateSound.Stop();
									accelerateSound.Play();
								}
								else
								{
									if (spinSound != null)
										spinSound.Player.Volume = 1f;
									accelerateSound.Stop();
								}
							}
						)
				);
			}

			return result;
		}
		
		#endregion Определение логики антиципации

		#region Работа с элементами антиципации

		/// <summary>
		/// Создает начальные параметры для антиципации
		/// </summary>
		/// <param name="config">Конфиг вращения</param>
		public void InitializeAnticipData(IClassicAnticipationConfig config)
		{
			_anticipationConfig = new List<ClassicAnticipationData>();

			for (var i = 0; i < config.AnticipationIcons.Length; i++)
			{
				_anticipationConfig.Add(CreateAnticipationData(config, i));
			}
		}

		protected virtual ClassicAnticipationData CreateAnticipationData(IClassicAnticipationConfig config, int index)
		{
			return new ClassicAnticipationData(config, index);
		}

		protected virtual ClassicAnticipationData CopyAnticipationData(ClassicAnticipationData anticipData)
		{
			return new ClassicAnticipationData(anticipData);
		}
		
		#endregion Работа с элементами

		/// <summary>
		/// Returns new lists, so callers may not mutate the view reels through the result; with
		/// gaps each reel loses two rows, e.g. 5 rows become 3.
		/// </summary>
		protected List<List<int>> GetCorrectReels(List<List<int>> viewReels)
		{
			var returnedReel = new List<List<int>>();

			for (var viewReel = 0; viewReel < viewReels.Count; viewReel++)
			{
				var correctReel = new List<int>();

				var start = _isGameWithGaps ? 1 : 0;
				var end = _isGameWithGaps ? viewReels[viewReel].Count - 1 : viewReels[viewReel].Count;

				for (var i = start; i < end; i++)
				{
					correctReel.Add(viewReels[viewReel][i]);
				}

				returnedReel.Add(correctReel);
			}

			return returnedReel;
		}

		/// <summary>
		/// Добавить анимацию, запускаемую при остановке барабана
		/// </summary>
		/// <param name="reel"></param>
		/// <param name="action"></param>
		protected void AddReelStopAction(int reel, System.Action action)
		{
			System.Action<int> onReelStoped = null;
			System.Action onSlotsStoped = null;

			onReelStoped = r =>
			{
				if (r == reel)
				{
					action.Invoke();
					_engine.ReelStoped -= onReelStoped;
					_engine.SlotsStoped -= onSlotsStoped;
				}
			};

			onSlotsStoped = () =>
			{
				_engine.ReelStoped -= onReelStoped;
				_engine.SlotsStoped -= onSlotsStoped;
			};

			_engine.ReelStoped += onReelStoped;
			_engine.SlotsStoped += onSlotsStoped;
		}

		/// <summary>
		/// Задержка в миллисекундах
		/// </summary>
		/// <param name="time"></param>
		/// <returns></returns>
		public static AbstractIntervalAction Delay(int time)
		{
			// An empty action with a duration acts as a pure wait of that many milliseconds.
			AbstractIntervalAction delay = new EmptyIntervalAction();

			delay.DurationInMilliseconds = time;

			return delay;
		}

		/// <summary>
		/// Ожидает остановки всех барабанов
		/// </summary>
		/// <param name="engine"></param>
		/// <returns></returns>
		public static AbstractIntervalAction WaitForSlotStop(ReelEngine engine)
		{
			// Completes when the skip flag is set by SlotsStoped; the handler removes itself after
			// one call.
			var wait = new WaitAction();
			System.Action OnSlotStoped = null;
			OnSlotStoped = () =>
			{
				wait.Skip = true;
				engine.SlotsStoped -= OnSlotStoped;
			};
			engine.SlotsStoped += OnSlotStoped;
			
			return wait;
		}

		/// <summary>
		/// Ожидает остановки указанного барабана
		/// </summary>
		/// <param name="engine"></param>
		/// <param name="reel"></param>
		/// <returns></returns>
		public static AbstractIntervalAction WaitForReelStop(ReelEngine engine, int reel)
		{
			// A very long duration is a placeholder; the reel stop event shortens it and ends it
			// at once.
			var waitAction = new EmptyIntervalAction(1000000);
			System.Action<int> OnReelStoped = null;
			OnReelStoped = r =>
			{
				if (reel == r)
				{
					waitAction.DurationInMilliseconds = 1;
					waitAction.End();
					engine.ReelStoped -= OnReelStoped;
				}
			};
			engine.ReelStoped += OnReelStoped;
			
			return waitAction;
		}

		#region Fields

		protected List<ClassicAnticipationData> _anticipationConfig;

		// Оригинальный конфиг антиципации
		protected IClassicAnticipationConfig _originalAnticipConfig;

		protected IReelStateProvider _reelStateProvider;
		
		protected ReelEngine _engine;

		protected bool _isGameWithGaps;

		// указывает, что вращение закончилось после команды ImmediatelyStop
		protected bool _wasImmediatelyStop;

		#endregion Fields
	}
}
