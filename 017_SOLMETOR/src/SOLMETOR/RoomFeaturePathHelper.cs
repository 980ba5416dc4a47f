/*
 * Builds scene resource paths for room features and loads them through the UI factory. Room 0 uses
 * local paths. Other rooms are prefixed with "Ext/" and fall back to room 0 when loading throws
 * ResourceException.
 */
using Evtero.Scene.V2;
using Facebook.Common;
using SF.Common.Resources;
using SF.Common.UI;
using BRITEVEX.Shared;

namespace SOLMETOR
{
	public class RoomFeaturePathHelper
	{
		private readonly UIFactory _uiFactory;

		private const string RemoteResourceFolder = "Ext/";

		public RoomFeaturePathHelper(UIFactory uiFactory)
		{
			_uiFactory = uiFactory;
		}

		/// <summary>
		/// {1} is the game id and is filled only when GetSceneObject receives one. Unknown types
		/// give an empty suffix.
		/// </summary>
		private string ResourceTypeToPath(ResourceType resourceType)
		{
			switch (resourceType)
			{
				case ResourceType.Background:
					return "Room/sceneBackground.object";
				case ResourceType.Cabinet:
					return "Room/sceneGame{1}.object";
				case ResourceType.Icon:
					return "Room/sceneIcon{1}.object";
				case ResourceType.SlotBorder:
					return "SlotBorder/sceneGame{1}_@.object";
				case ResourceType.Sounds:
					return "Sounds/sceneSounds.object";
				case ResourceType.RoomIcon:
					return "RoomIcon/sceneIcon.object";
				default:
					return "";
			}
		}

		public SceneObject GetCustomBackgroud(int room, string background)
		{
			try
			{
				// Room 2 with background "night" gives "Ext/room2/night/sceneBackground.object". A
				// load failure returns null instead of falling back.
				string path = string.Format("{0}room{1}/{2}/sceneBackground.object", RemoteResourceFolder, room, background);
				SceneObject sceneObject = _uiFactory.GetSceneObjectByPath(path);
				return sceneObject;
			}
			catch (ResourceException e)
			{
				return null;
			}
		}

		public SceneObject GetSceneObject(ResourceType resourceType, int room, int? gameId = null)
		{
			try
			{
				string path = "room{0}/" + ResourceTypeToPath(resourceType);
				if (room != 0)
				{
					path = RemoteResourceFolder + path;
				}

				// Icon, room 3, game 7 gives "Ext/room3/Room/sceneIcon7.object".
				path = gameId == null ? string.Format(path, room) : string.Format(path, room, gameId.Value);

				SceneObject sceneObject = _uiFactory.GetSceneObjectByPath(path);
				return sceneObject;
			}
			catch (ResourceException e)
			{
				// Room 0 is the last resort, so its failure propagates. Any other room retries
				// once as room 0 with the same game id.
				if (room == 0)
				{
					throw;
				}

				return GetSceneObject(resourceType, 0, gameId);
			}
		}
	}
}
