/*
 * Keeps the contest list fresh and detects contest wins. A polling task fetches the contest list
 * on an interval taken from dynamic config and stores it with its timestamp. Watched contests get
 * a timer for the earliest end time, and when it fires the service asks for the winnings history
 * since the last check. It raises TournamentWon for each watched contest found there and drops
 * that contest from the watch list. A one-slot AsyncSemaphore guards the stored list and the watch
 * list in the poll handler, ForcePollTasks, WatchContest and GetContestForGame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Evtero;
using Nito.AsyncEx;
using SF.Common.Logging;
using SF.Common.Utils;
using SF.Common.Utils.Polling;
using SF.Common.Utils.Polling.Implementation;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Contest;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Tournamania.Model;
using BRITEVEX.Shared.Tournamania.Views;
using XLog;
using Core;
using Core.Utils;
using Evtero.Src.Utils;
using DynamicConfig;

namespace BRITEVEX.Shared.Tournamania
{
	public class TournamaniaService: IDisposable, ITournamaniaService
	{
		public enum UpdateMode
		{
			Normal,
			AfterContestFinish,
		}

		private readonly GameSession _gameSession;
		private readonly GamerSettings _gamerSettings;
		private readonly IDynamicConfig _dynamicConfig;

		private readonly IPollingTask<Tuple<ContestResult[], DateTime>> _tournamentsPollingTask;

		/// <summary>
		/// Item1 holds the contests; Item2 is the DateTime paired with them, against which each
		/// entry's ttf is measured in GetContestForGame.
		/// </summary>
		private Tuple<ContestResult[], DateTime> _tournaments;
		public event Action<Tuple<ContestResult[], DateTime>> TournamentsUpdated = a =>
		{
		};

		private LobbyApi _contestApi;

		private static Logger Log = LogManager.Default.GetLogger("TournamaniaService");


		#region Win polling

		public event Action<HistoryItemLight> TournamentWon = a => { };

		private readonly AsyncSemaphore _semaphore = new AsyncSemaphore(1);

		private GameTimer _watchTimer;

		private List<ContestInfoModel> _watchedContests = new List<ContestInfoModel>();

		public TournamaniaService(GameSession gameSession, GamerSettings gamerSettings, LobbyApi lobbyApi, IPollingService pollingService, IDynamicConfig dynamicConfig)
		{
			_gameSession = gameSession;
			_gamerSettings = gamerSettings;
			_dynamicConfig = dynamicConfig;
			_contestApi = lobbyApi;

			_tournamentsPollingTask =
				pollingService.CreatePollingTask(
					TimeSpan.FromMilliseconds((double) _dynamicConfig.Get<int>("tournamania:arena_recheck_ms")),
					token => lobbyApi.GetContestsList().WithCancellation(token));
			_tournamentsPollingTask.DataUpdated += TournamentsPollingTaskOnDataUpdated;
		}

		/// <summary>
		/// Stores the new data under the semaphore, then raises TournamentsUpdated after releasing
		/// it, so handlers run without the lock held.
		/// </summary>
		private async void TournamentsPollingTaskOnDataUpdated()
		{
			try
			{
				await _semaphore.WaitAsync();
				_tournaments = _tournamentsPollingTask.GetData().Result;
			}
			finally
			{
				_semaphore.Release();
			}
			TournamentsUpdated(_tournaments);
		}

		/// <summary>
		/// This does anything only when the polling task implements IPollingTaskImpl; otherwise it
		/// just takes and releases the semaphore.
		/// </summary>
		public async void ForcePollTasks()
		{
			try
			{
				await _semaphore.WaitAsync();
				var pollingTask = _tournamentsPollingTask as IPollingTaskImpl;
				if (pollingTask != null)
				{
					pollingTask.Poll();
					pollingTask.Elapsed = pollingTask.Interval;
				}
			}
			finally
			{
				_semaphore.Release();
			}
		}


		/// <summary>
		/// Must be called on the main thread. Contests that ended more than three minutes ago are
		/// pruned first: one that ended at 10:00 is removed at 10:04 but kept at 10:02. A contest
		/// whose Id is already watched is not added twice. The timer is rebuilt every time.
		/// </summary>
		public async void WatchContest(ContestInfoModel contest)
		{
			Guard.EnsureThread(Guard.ThreadType.Main, "");
			try
			{
				await _semaphore.WaitAsync();
				_watchedContests.RemoveAll(c => (DateTime.Now - c.EndTime).TotalMinutes > 3);
				if (_watchedContests.All(c => c.Id != contest.Id))
				{
					_watchedContests.Add(contest);
				}

				UpdateWatchTimer();
			}
			finally
			{
				_semaphore.Release();
			}
		}

		/// <summary>
		/// Schedules for the watched contest with the earliest EndTime. An end 30 seconds away
		/// gives 30000 ms, and an end already past gives 0. The second GameTimer argument comes
		/// from the after_contest_end_win_polling_ms setting. With nothing watched, the timer stays
		/// stopped.
		/// </summary>
		private void UpdateWatchTimer()
		{
			StopWatchTimer();
			var earliestContest = _watchedContests.OrderBy(c => c.EndTime).FirstOrDefault();
			if (earliestContest != null)
			{
				var remainingTime = (float) Math.Max(0, (earliestContest.EndTime - DateTime.Now).TotalMilliseconds);
				_watchTimer = new GameTimer(remainingTime,
					(float) _dynamicConfig.Get<int>("tournamania:after_contest_end_win_polling_ms"));
				_watchTimer.Elapsed += WatchTimerOnElapsed;
			}
		}

		private void StopWatchTimer()
		{
			if (_watchTimer != null)
			{
				_watchTimer.Stop();
				_watchTimer = null;
			}
		}

		/// <summary>
		/// The history query starts from LastTournamaniaHistoryCheck, which is advanced to the
		/// latest contestEndTs, so the next call skips items already seen. Only entries that match
		/// a watched contest raise TournamentWon. A failed balance refresh (AppException) still
		/// lets the event fire. The timer is rebuilt only when the response had items. If two
		/// history entries share a contestInstanceId, Dictionary.Add throws, and the outer catch
		/// logs it.
		/// </summary>
		private async void WatchTimerOnElapsed()
		{
			Log.Info("Checking win history for {0}",
				string.Join(", ", _watchedContests.Select(c => c.Id)));
			try
			{
				var response = await _contestApi.GetWinningsHistorySince(_gamerSettings.LastTournamaniaHistoryCheck);
				if (response != null && response.historyItemsLight != null && response.historyItemsLight.Count > 0)
				{
					_gamerSettings.LastTournamaniaHistoryCheck = response.historyItemsLight.Max(c => c.contestEndTs);

					var contestToShowWinPopup = new Dictionary<long, HistoryItemLight>();
					foreach (var contestHistoryItemWinner in response.historyItemsLight)
						contestToShowWinPopup.Add(contestHistoryItemWinner.contestInstanceId, contestHistoryItemWinner);

					foreach (var item in contestToShowWinPopup)
					{
						var watchedContest = _watchedContests.FirstOrDefault(c => c.Id == item.Value.contestInstanceId);

						if (watchedContest != null)
						{
							try
							{
								// ОБНОВЛЯЕМ БАЛАНС ПОСЛЕ ВЫИГРЫША И ПОКАЗЫВАЕТМ ПОПАП
								var userInfo = await _contestApi.GetUserInfo();
								_gameSession.Balance = userInfo.balance;
							}
							catch (AppException)
							{
								Log.Warn(
									"Couldn't update user balance. Showing contest win popup without updating balance");
							}

							TournamentWon(item.Value);
							
							// Removing the contest stops its later appearances in the history from
							// raising the event again.
							_watchedContests.Remove(watchedContest);
						}
					}
					UpdateWatchTimer();
				}
			}
			catch (Exception ex)
			{
				Log.Error("An error has been occurred", ex);
			}
		}

		#endregion

		/// <summary>
		/// Stops the watch timer and disposes the polling task.
		/// </summary>
		public void Dispose()
		{
			StopWatchTimer();
			_tournamentsPollingTask.Dispose();
		}

		/// <summary>
		/// Returns -1 when no contest list has arrived yet, when nothing matches, or when an
		/// exception occurs. A watched contest that the user is in, that hasn't ended and that
		/// includes the game wins first. Otherwise it returns the lowest subContestId among polled
		/// entries for the game that are still open. For example, a snapshot time of 12:00:00 with
		/// ttf 60000 counts until 12:01:00.
		/// </summary>
		public long GetContestForGame(int gameId)
		{
			try
			{
				// Blocks until the semaphore is held. The finally block releases it.
				_semaphore.Wait();
				if (_tournaments == null)
				{
					return -1;
				}

				var watchedContest = _watchedContests.FirstOrDefault(
					c => c.IsInContest && c.EndTime > DateTime.Now && c.Games.Any(g => g.GameModel.GameId == gameId));
				if (watchedContest != null)
				{
					return watchedContest.Id;
				}

				var contestInfoEntities =
					_tournaments.Item1.Where(
						t =>
							(_tournaments.Item2.AddMilliseconds(t.contestListEntity.ttf) > DateTime.Now &&
							 t.contestListEntity.gameSubtypeId.Contains(gameId)))
						.ToList();

				if (!contestInfoEntities.Any())
				{
					return -1;
				}

				var arenaInfoEntity =
					contestInfoEntities.OrderBy(x => x.contestListEntity.subContestId)
						.FirstOrDefault();
				return arenaInfoEntity.contestListEntity.subContestId;
			}
			catch (Exception ex)
			{
				Log.Error("An error has been occurred", ex);
			}
			finally
			{
				_semaphore.Release();
			}
			return -1;
		}
	}
}
