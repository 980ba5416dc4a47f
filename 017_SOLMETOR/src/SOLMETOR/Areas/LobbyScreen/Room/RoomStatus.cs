/*
 * Derives label flags for a lobby room from its games and caches them. The State getter fills the
 * flags lazily: the first read after construction or Update runs UpdateRoomStatuses. That method
 * ORs the computed flags onto any flags callers have set since the last Update. Some flags carry a
 * string or DateTime value kept in side dictionaries, and these are read back with defaults when
 * absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtero.Ext;
using BRITEVEX.Shared.Common.Model;
using UI.Common;

namespace SOLMETOR.Areas.LobbyScreen.Room
{
	public class RoomStatus
	{
		private readonly List<GameModel> _roomGames;
		private LabelState _state;
		private bool _ready;
		/// <summary>
		/// Update does not clear these values; an entry changes only when its flag is set again
		/// with a value.
		/// </summary>
		private readonly Dictionary<LabelState, string> _stateValue = new Dictionary<LabelState, string>();
		private readonly Dictionary<LabelState, DateTime> _stateTimeValue = new Dictionary<LabelState, DateTime>();

		public RoomStatus(List<GameModel> roomGames)
		{
			_roomGames = roomGames;
			SetState(LabelState.Empty);
		}

		/// <summary>
		/// Flags are OR-ed in and never cleared here; Update clears them before a recompute, and
		/// RemoveState drops a single one.
		/// </summary>
		public void SetState(LabelState value)
		{
			_state |= value;
		}

		public void SetState(LabelState state, string value)
		{
			SetState(state);
			SetStateValue(state, value);
		}

		protected void SetState(LabelState state, DateTime value)
		{
			SetState(state);
			SetStateValue(state, value);
		}

		public void RemoveState(LabelState value)
		{
			_state &= ~value;
		}

		/// <summary>
		/// Marks the cache stale and clears the flags, so the next read of State recomputes them
		/// from the current games.
		/// </summary>
		public void Update()
		{
			_state = LabelState.Empty;
			_ready = false;
		}

		private void SetStateValue(LabelState state, string value)
		{
			_stateValue[state] = value;
		}

		private void SetStateValue(LabelState state, DateTime value)
		{
			_stateTimeValue[state] = value;
		}

		public LabelState State
		{
			get
			{
				if (!_ready)
				{
					UpdateRoomStatuses();
					_ready = true;
				}
				return _state;
			}
		}

		public bool HasState(LabelState value)
		{
			// True only if every bit of value is set; reading State here may trigger a recompute
			// first.
			return (State & value) == value;
		}

		public string GetStateValue(LabelState value)
		{
			return _stateValue.ContainsKey(value) ? _stateValue[value] : "";
		}

		public DateTime GetStateTimeValue(LabelState value)
		{
			// A flag that was never given a time yields default(DateTime).
			return _stateTimeValue.ContainsKey(value) ? _stateTimeValue[value] : new DateTime();
		}

		private void UpdateRoomStatuses()
		{
			int roomGamesCount = _roomGames.Count;
			// An empty room gets no computed flags.
			if (roomGamesCount == 0)
			{
				return;
			}

			int featuredCount = _roomGames.Count(model => model.IsFeaturedOriginal);

			// All featured gives CasinoOpenToAll and some gives GameOpenToAll; for example, 2 of 3
			// featured sets GameOpenToAll. New games follow the same rule below.
			if (featuredCount == roomGamesCount)
			{
				SetState(LabelState.CasinoOpenToAll);
			}
			else if (featuredCount > 0)
			{
				SetState(LabelState.GameOpenToAll);
			}

			int newGameCount = _roomGames.Count(model => model.IsNew);
			if (newGameCount == roomGamesCount)
			{
				SetState(LabelState.New);
			}
			else if (newGameCount > 0)
			{
				SetState(LabelState.NewGame);
			}

			bool roomLocked = _roomGames.All(model => model.IsLocked);
			if (roomLocked)
			{
				// Reached only when every game is locked; the label value is the lowest unlock
				// level among them, formatted by ToCommaSeparatedString.
				int minLevel = _roomGames.Min(model => model.UnlockedFromLevel);
				SetState(LabelState.UnlockFromLevel, minLevel.ToCommaSeparatedString());
			}

			bool roomInMaintenance = _roomGames.All(model => model.IsMaintenance);

			if (roomInMaintenance)
			{
				SetState(LabelState.Maintenance);
			}

			if (_roomGames.Count > 0)
			{
				var openInRoomCount = _roomGames.Count(model => model.OpenInRoomRemainTime > 0 && !model.IsComingSoon);
				// Sorting by Position and dropping the first entry leaves out the lowest-position
				// game. OpenCasinoForTime therefore needs a timed game that is not coming soon
				// among the rest. For example, with positions 1, 2 and 3 and only game 1 timed,
				// the check falls through to OpenGameForTime.
				List<GameModel> sortedList = _roomGames.OrderBy(g => g.Position).ToList();
				sortedList.RemoveAt(0);
				var openInRoomCasino = sortedList.Where(model => model.OpenInRoomRemainTime > 0 && !model.IsComingSoon).ToList();
				if (openInRoomCasino.Count > 0)
				{					
					SetState(LabelState.OpenCasinoForTime, openInRoomCasino[0].OpenRemainTime);
				}
				else if (openInRoomCount > 0)
				{
					// Takes the value from the first game in list order whose OpenInRoomRemainTime
					// is positive.
					SetState(LabelState.OpenGameForTime, _roomGames.First(model => model.OpenInRoomRemainTime > 0).OpenRemainTime);
				}
			}
		}

	}
}
