/*
 * Scans an assembly for concrete classes carrying SceneResourceAttribute and reads room and game
 * ids out of their full names. Types in namespaces starting with "Ext." are remote. Types in
 * namespaces starting with "room0" are local and belong to room 0. The constructor fills both type
 * lists, then derives RoomIds and the room-to-games map Dict, which GetRoomIdForGameId reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using SF.Common.UI;

namespace SOLMETOR
{
	public class RemoteResourceTypeResolver
	{
		private const string ExtResourcePrefix = "Ext.";
		private const string RemoteResourcePrefix = "Ext.room";
		private const string RemoteResourcePrefixEx = "Ext.room{0}";
		private const int DefaultRoomId = 0;
		private const string LocalResourcePrefix = "room0";

		private readonly List<Type> _types;
		private readonly List<Type> _local;
		public IReadOnlyDictionary<int, IReadOnlyCollection<int>> Dict { get; private set; }
		public IReadOnlyCollection<int> RoomIds { get; private set; }

		public RemoteResourceTypeResolver(Assembly assembly)
		{
			_types = assembly.DefinedTypes
				.Where(tI =>
					tI.IsClass &&
					!tI.IsAbstract &&
					tI.CustomAttributes != null &&
					tI.CustomAttributes.Any(attr => attr.AttributeType == typeof (SceneResourceAttribute)) &&
					tI.Namespace != null &&
					tI.Namespace.StartsWith(ExtResourcePrefix))
				.Select(tI => tI.AsType()).ToList();

			_local = assembly.DefinedTypes
				.Where(tI =>
					tI.IsClass &&
					!tI.IsAbstract &&
					tI.CustomAttributes != null && 
					tI.CustomAttributes.Any(attr => attr.AttributeType == typeof (SceneResourceAttribute)) &&
					tI.Namespace != null &&
					tI.Namespace.StartsWith(LocalResourcePrefix))
				.Select(tI => tI.AsType()).ToList();

			// RoomIds is computed before Dict because Dict is keyed by it.
			RoomIds = GetRoomIds();
			Dict = RoomIds.ToDictionary<int, int, IReadOnlyCollection<int>>(roomId => roomId, GetGameIds);
		}

		private List<int> GetRoomIds()
		{
			// Room 0 is listed even when no local types exist. Extra ids come from remote names:
			// "Ext.room12.Room.Game5.X" yields 12, and names without a match give -1, which is
			// filtered out.
			List<int> result = new List<int> {DefaultRoomId};

			var extraRoomIds = _types
				.Select(item =>
				{
					Regex gameNameRegex = new Regex(RemoteResourcePrefix + @"\d+");
					var match = gameNameRegex.Match(item.FullName);
					int roomId;
					if (match.Success && int.TryParse(match.Value.Replace(RemoteResourcePrefix, ""), out roomId))
					{
						return roomId;
					}
					return -1;
				})
				.Where(item => item >= 0)
				.Distinct();

			result.AddRange(extraRoomIds);

			return result;
		}

		/// <summary>
		/// Non-zero rooms search the remote types with the "Ext.room{0}" template. Room 0 searches
		/// the local types with "room0", which has no placeholder, so the format ignores roomId.
		/// </summary>
		private List<int> GetGameIds(int roomId)
		{
			if (roomId != DefaultRoomId)
			{
				return GetGameIdsGen(_types, roomId, RemoteResourcePrefixEx);
			}
			return GetGameIdsGen(_local, roomId, LocalResourcePrefix);
		}

		private List<int> GetGameIdsGen(IEnumerable<Type> types, int roomId, string prefix)
		{
			return types
				.Select(item =>
				{
					// For room 3 the template is "Ext.room3.Room.Game", so a name containing
					// "Ext.room3.Room.Game7" yields 7. Repeated game ids are kept once.
					var templ = string.Format(prefix + ".Room.Game", roomId);

					Regex gameNameRegex = new Regex(templ + @"\d+");
					var match = gameNameRegex.Match(item.FullName);
					int gameId;
					if (match.Success && int.TryParse(match.Value.Replace(templ, ""), out gameId))
					{
						return gameId;
					}
					return -1;
				})
				.Where(item => item >= 0)
				.Distinct()
				.ToList();
		}

		/// <summary>
		/// Returns the first room whose game list holds gameId, or -1 if none does. If a game id
		/// appears in several rooms, dictionary enumeration order decides which one is returned.
		/// </summary>
		public int GetRoomIdForGameId(int gameId)
		{
			foreach (KeyValuePair<int, IReadOnlyCollection<int>> item in Dict)
			{
				if(item.Value != null && item.Value.Contains(gameId))
				{
					return item.Key;
				}
			}

			return -1;
		}

		private IEnumerable<Type> GetTypesForRoomId(int roomId)
		{
			return _types.Where(type => type.Namespace.StartsWith(string.Format(RemoteResourcePrefixEx, roomId)));
		}

		public IEnumerable<Type> GetTypesForLoad()
		{
			var types = new List<Type>();
			foreach (KeyValuePair<int, IReadOnlyCollection<int>> item in Dict)
			{
				types.AddRange(GetTypesForRoomId(item.Key));
			}
			return _types;
		}
	}
}
