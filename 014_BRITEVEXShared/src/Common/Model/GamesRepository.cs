/*
 * Builds one GameModel per game DTO, indexes the models by game id, and keeps their download
 * progress in step with a ProgressReporter. The constructor seeds each model from the reporter's
 * current state and marks games that have a progressive jackpot entry, then the two event handlers
 * apply later changes. The Find and AllGames methods filter the shared model array with different
 * rule sets. Dispose detaches the handlers; until it is called, the reporter keeps updating the
 * models.
 */
using Newtonsoft.Json.Linq;
using RemoteResources;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRITEVEX.Shared.Common.Model
{
	public class GamesRepository : IDisposable
	{
		/// <summary>
		/// The factory signature takes only the games and jackpots, so the builder and progress
		/// reporter have to be supplied by whatever creates the factory.
		/// </summary>
		public delegate GamesRepository Factory(GameInfoDto[] games, Dictionary<string, GameJackpotDto[]> progressiveJackpots);

		private readonly ProgressReporter<int> _progressReporter;

		private readonly GameModel[] _gameModels;

		/// <summary>
		/// Built with ToDictionary, which throws ArgumentException on a repeated GameId, so the
		/// games array must not repeat ids.
		/// </summary>
		private readonly Dictionary<int, GameModel> _gameModelsLookup;

		public GamesRepository(GameIconViewModelBuilder builder, GameInfoDto[] games, Dictionary<string, GameJackpotDto[]> progressiveJackpots, ProgressReporter<int> progressReporter)
		{
			_progressReporter = progressReporter;

			// create models
			_gameModels = (from g in games
			select builder.BuildModel(g)).ToArray<GameModel>();

			// create lookup
			_gameModelsLookup = _gameModels.ToDictionary((GameModel g) => g.GameId);

			// handle progress
			_progressReporter.ProgressChanged += OnProgressReporterProgressChanged;
			_progressReporter.ProgressStateChanged += OnProgressReporterProgressStateChanged;

			GameModel[] gameModels = _gameModels;

			for (int i = 0; i < gameModels.Length; i++)
			{
				GameModel g = gameModels[i];
				// The initial state is read directly for every game, so downloads the reporter
				// already knew about show up at once; later changes arrive only through the
				// events.
				global::RemoteResources.Progress<int> state = _progressReporter.GetState(g.GameId);

				g.ProgressState = state.ProgressState;
				g.Progress = state.Value;

				GameJackpotDto[] progressiveJackpot;
				// Jackpot keys are the game id as a string, so id 42 looks up "42"; a null
				// dictionary simply leaves every game without a jackpot.
				if (progressiveJackpots != null && progressiveJackpots.TryGetValue(g.GameId.ToString(), out progressiveJackpot))
				{
					g.IsSelfProgressiveJackpot = true;
					g.ProgressiveJackpot       = progressiveJackpot;
				}
			}
		}

		public GameModel[] All
		{
			get { return _gameModels; }
		}

		public void Dispose()
		{
			// Without this, the reporter keeps references to the repository and keeps writing into
			// its models.
			_progressReporter.ProgressChanged -= OnProgressReporterProgressChanged;
			_progressReporter.ProgressStateChanged -= OnProgressReporterProgressStateChanged;
		}

		/// <summary>
		/// Forwards the tier to every model; each model decides its own unlock.
		/// </summary>
		public void UpdateUnlockByTier(BRITEVEX.Shared.Loyalty.LoyaltyStatus status)
		{
			GameModel[] gameModels = _gameModels;

			for (int i = 0; i < gameModels.Length; i++)
			{
				GameModel g = gameModels[i];
				g.UpdateUnlockByTier(status);
			}
		}

		/// <summary>
		/// Ids that this repository does not know are skipped. When the state is Added, the current
		/// progress value is fetched first and only then is the state set.
		/// </summary>
		private void OnProgressReporterProgressStateChanged(int[] ids, ProgressState progressState)
		{
			foreach (int id in ids)
			{
				GameModel g;

				if (_gameModelsLookup.TryGetValue(id, out g))
				{
					if (progressState == ProgressState.Added)
					{
						g.Progress = _progressReporter.GetState(id).Value;
					}
					g.ProgressState = progressState;
				}
			}
		}

		/// <summary>
		/// Updates for unknown ids are ignored, and the progress value is stored exactly as it
		/// arrives.
		/// </summary>
		private void OnProgressReporterProgressChanged(int id, float progress)
		{
			GameModel g;

			if (_gameModelsLookup.TryGetValue(id, out g))
			{
				g.Progress = progress;
			}
		}

		/// <summary>
		/// Returns null for an unknown id instead of throwing, the same as GetById.
		/// </summary>
		public GameModel this[int gameId]
		{
			get
			{
				GameModel model;
				_gameModelsLookup.TryGetValue(gameId, out model);
				return model;
			}
		}

		public GameModel GetById(int gameId)
		{
			GameModel model;
			_gameModelsLookup.TryGetValue(gameId, out model);
			return model;
		}

		/// <summary>
		/// Unknown ids report size 0.
		/// </summary>
		public int GetSize(int gameId)
		{
			// Returns the model's WrongFileSize.
			GameModel g = this[gameId];
			if (g != null)
			{
				return g.WrongFileSize;
			}
			return 0;
		}

		/// <summary>
		/// Matches the exact position and requires the game to be openable by level, excluding
		/// featured originals, coming soon, maintenance, Facebook-unlock and classic room games.
		/// Results keep the source array order.
		/// </summary>
		public GameModel[] FindByPosition(int position)
		{
			return (from g in _gameModels
			where (position == g.Position) && g.CanBeOpenedByLevel && !g.IsFeaturedOriginal && !g.IsComingSoon && !g.IsMaintenance && !g.IsFacebookUnlock && !g.IsClassicRoom
			select g).ToArray<GameModel>();
		}


		/// <summary>
		/// Same filter as FindByPosition, plus the id must appear in supported. Array.IndexOf scans
		/// the array for each game and throws ArgumentNullException if supported is null.
		/// </summary>
		public GameModel[] FindSupportedByPosition(int position, int[] supported)
		{
			return (from g in _gameModels
			where Array.IndexOf<int>(supported, g.GameId) != -1 && (position == g.Position) && g.CanBeOpenedByLevel && !g.IsFeaturedOriginal && !g.IsComingSoon && !g.IsMaintenance && !g.IsFacebookUnlock && !g.IsClassicRoom
			select g).ToArray<GameModel>();
		}

		// returns supported games which have position greater or equal to specified
		public GameModel[] FindNextSupportedByPosition(int position, int[] supported)
		{
			// Uses >= instead of equality, so position 5 matches games at 5 and 7. The results are
			// not sorted by position.
			return (from g in _gameModels where Array.IndexOf<int>(supported, g.GameId) != -1 && (g.Position >= position) && g.CanBeOpenedByLevel && !g.IsFeaturedOriginal && !g.IsComingSoon && !g.IsMaintenance && !g.IsFacebookUnlock && !g.IsClassicRoom select g).ToArray<GameModel>();
		}

		public GameModel[] FindByUnlockLevel(int level)
		{
			// Unlike the position finders, this does not exclude featured originals, and it sorts
			// by Position.
			return _gameModels.Where((GameModel g) => g.CanBeOpenedByLevel && g.UnlockedAsRegularFromLevel == level && !g.IsComingSoon && !g.IsMaintenance && !g.IsFacebookUnlock && !g.IsClassicRoom).OrderBy((GameModel g) => g.Position).ToArray<GameModel>();
		}

		public GameModel[] AllGamesInRoom(int room)
		{
			// Applies no status filters, so coming soon and maintenance games in the room are
			// included, sorted by Position.
			return _gameModels.Where((GameModel g) => g.Room == room).OrderBy((GameModel g) => g.Position).ToArray<GameModel>();
		}

		public GameModel[] FindTemporaryUnlocked()
		{
			// Only a strictly positive remaining time counts; zero or a negative value is
			// excluded.
			return _gameModels.Where((GameModel g) => g.OpenInRoomRemainTime > 0L).OrderBy((GameModel g) => g.Position).ToArray<GameModel>();
		}
	}
}
