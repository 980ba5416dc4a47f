/*
 * Maps room ids to a setting string that HasCustomBg returns, or null for an unknown id. The map
 * starts empty, and nothing in this class fills it, raises Changed or releases anything in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using SF.Common.Utils;
using BRITEVEX.Shared.API.Model.Lobby;

namespace BRITEVEX.Shared.Common.Model
{
	public class RoomSettingsRepository : IDisposable
	{
		public Dictionary<int, string> RoomsSettings { get; private set; }

		public RoomSettingsRepository()
		{
			RoomsSettings = new Dictionary<int, string>();
		}

		public string HasCustomBg(int id)
		{
			if(RoomsSettings == null || !RoomsSettings.ContainsKey(id))
				return null;
			
			return RoomsSettings[id];
		}

		public event Action Changed = () => {};

		public void Dispose()
		{
		}
	}
}
