/*
 * Drives a lobby game icon on top of the shared part logic. It shows the unlock level and the
 * progressive jackpot's top-level prize, and toggles the wheel-on-fire part. A timer counts down
 * the timed in-room opening and, when time runs out, reverts the icon to featured or locked.
 * ShowParts, Subscribe and Unsubscribe extend the base versions, so a model refresh stops the
 * timer, builds a new one and reads the jackpot again.
 */
namespace SOLMETOR.Areas.LobbyScreen.GameIcon
{
    using System;
    using Ext;
    using RemoteResources;
    using Evtero;
    using Evtero.Ext;
    using Evtero.Scene.V2;
    using Icon = room0.Room.Icon;

    public class GameIconView : IconElementsView<Icon>
    {
        #region Members

        private GameTimer _justForYouTimer;
        /// <summary>
        /// Countdown target compared against DateTime.Now. It is set once from OpenRemainTime and
        /// is not read again on refresh.
        /// </summary>
        private DateTime _elapseTime;

        #endregion

        #region Constructors

        public GameIconView(Icon sceneObject, BRITEVEX.Shared.Common.Model.GameModel gameModel, IRemoteResourceManager<int, BRITEVEX.Shared.Machines.Logic.RemoteResource> remoteResourceManager) 
			: base(sceneObject, gameModel, remoteResourceManager)
		{
            // Assigned after the base constructor has already run ShowParts; the timer callback
            // reads the field only when it fires.
            _elapseTime = _gameModel.OpenRemainTime;
		}
		/// <summary>
		/// Typed view of the same scene object, used for Icon-only children such as WheelOnFire.
		/// </summary>
		private Icon Icon
		{
			get
			{
				return (Icon)SceneObject;
			}
		}

        #endregion

        #region Progressive

        private void OnProgressiveRefreshed()
        {
            RefreshProgressive();
        }

        private void RefreshProgressive()
        {
            if (_gameModel.IsSelfProgressiveJackpot)
            {
                BitmapTextSceneObject prizeNumber = ((SceneObject)_button).FindById<BitmapTextSceneObject>("WinText");
                SceneObject localJackpotNumber = ((SceneObject)_button).FindById<SceneObject>("LocalJackpotNumber");

                if (prizeNumber != null)
                {

                    // Level 0 seeds the search, so the list must hold at least one level whenever
                    // WinText is present.
                    var firstJackpotLevel = _gameModel.ProgressiveJackpot[0];

                    // A prize of 1000, a multiplier of 2 and a max total bet of 500 give 2000.
                    double activePrize = firstJackpotLevel.prize
                                         + firstJackpotLevel.combinationMultiplier * firstJackpotLevel.maxTotalBet;

                    int lastJackpitLevelId = firstJackpotLevel.id;

                    // Keeps the level with the highest id. With ids 1, 3, 2 the prize of level 3
                    // is shown, and a later level with an equal id does not replace the earlier
                    // one.
                    foreach (var jackpot in _gameModel.ProgressiveJackpot)
                    {
                        if (jackpot.id > lastJackpitLevelId)
                        {
                            activePrize = jackpot.prize + jackpot.combinationMultiplier * jackpot.maxTotalBet;
                            lastJackpitLevelId = jackpot.id;
                        }
                    }

                    prizeNumber.Text = "$" + activePrize.ToCommaSeparatedString();

                    if (localJackpotNumber != null)
                    {
                        // Level id 3 posts "st_3", so the jackpot child shows that level.
                        localJackpotNumber.PostStateMachineEvent($"st_{lastJackpitLevelId}");
                    }
                }
            }
        }

        #endregion

        #region Members

        protected override void Subscribe()
        {
            base.Subscribe();
            _gameModel.ProgressiveRefreshed += OnProgressiveRefreshed;
        }

        protected override void Unsubscribe()
        {
            base.Unsubscribe();
            _justForYouTimer?.Stop();
            _justForYouTimer = null;
            _gameModel.ProgressiveRefreshed -= OnProgressiveRefreshed;
        }

        protected override void OnProgressChanged()
        {
            if (_sceneObject != null)
            {
                _progressBar.Numeric.Value = _gameModel.Progress;
                _sceneObject.DataModel.Percent = (_gameModel.Progress * 100).ToString("F0");
            }
        }

        protected override void ShowParts()
        {
            base.ShowParts();

            _sceneObject.DataModel.Level = _gameModel.UnlockedFromLevel.ToCommaSeparatedString();

            _justForYouTimer?.Stop();
            // The previous timer is stopped before it is replaced, so only one countdown runs per
            // icon.
            _justForYouTimer = new GameTimer(0f, 1000f);
            _justForYouTimer.Elapsed += () =>
            {
                TimeSpan diff = _elapseTime - DateTime.Now;
                if (diff.TotalMilliseconds > 0)
                {
                    _sceneObject.DataModel.Timer = diff.ToString(@"hh\:mm\:ss");
                }
                else
                {
                    // Read before it is zeroed below, so the revert block runs once for an active
                    // offer. A game that never had in-room time only stops the timer.
                    var isExpired = _gameModel.OpenInRoomRemainTime > 0;
                    _justForYouTimer?.Stop();
                    _gameModel.OpenInRoomRemainTime = 0;

                    if (isExpired)
                    {
                        // If the game is not featured after the revert, it falls back to locked:
                        // the download and progress parts are hidden and its buttons are disabled.
                        _gameModel.IsFeatured = _gameModel.IsFeaturedOriginal;
                        bool IsFeatured = _gameModel.IsFeatured && !_gameModel.IsComingSoon;
                        ShowOnCondition(Part.JustForYou, false);
                        ShowOnCondition(Part.Featured, IsFeatured);
                        if (!IsFeatured)
                        {
                            ShowOnCondition(Part.DownloadIcon, false);
                            ShowOnCondition(Part.InProgress, false);
                            ShowOnCondition(Part.Cancel, false);

                            ShowOnCondition(Part.Lock, true);
                            LockButton(true);
                        }
                    }
                }
            };
            RefreshProgressive();

            if (Icon.WheelOnFire != null)
            {
                // Visible only for a positive WheelOnFireType; the child is optional.
                Icon.WheelOnFire.Visible = _gameModel.WheelOnFireType > 0;
            }
        }

        /// <summary>
        /// Only InProgress to Downloaded triggers the scene's DownloadedAction. Idle to Downloaded,
        /// which the base also reports, does nothing here.
        /// </summary>
        protected override void OnDownloaded(ProgressState prevState, ProgressState currentState)
        {
            if (prevState == ProgressState.InProgress && currentState == ProgressState.Downloaded)
            {
                if (_sceneObject != null)
                {
                    _sceneObject.DownloadedAction();
                }
            }
        }

        protected override void OnLongTouch()
        {
            _sceneObject.CancelCommand?.Invoke();
        }
        #endregion
    }
}
