/*
 * Maps a scene root type, Lobby or StartScreen, to the resource paths of themed replacement scenes
 * per GameFeature, and loads a scene from such a path. The paths are read from each themed type's
 * SceneResourceAttribute when the field initializer runs, so a themed type lacking that attribute
 * makes the constructor throw. SceneObjectExtension.WithExternalTheme picks an enabled feature
 * from GetTypeConfig and loads its path through CreateAndInitializeExternal.
 */
using System.Collections.Generic;
using System.Reflection;

using Evtero.Scene.V2;

using SF.Common.UI;
using SF.Common.Utils;

using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common.Model;

using UI.Lobby;
using UI.Start;


namespace SOLMETOR.Areas.EventTheme
{
    public class EventThemeService
    {
        private readonly UIFactory _uiFactory;

        /// <summary>
        /// Keyed by exact type: lookups use typeof(T), so a subclass of Lobby finds no entry.
        /// </summary>
        private readonly Dictionary<System.Type, Dictionary<GameFeature, string>> _themeConfig 
            = new Dictionary<System.Type, Dictionary<GameFeature, string>>
            {
                { 
                    typeof(Lobby), new Dictionary<GameFeature, string>
                    {
                        {
                            GameFeature.ChristmasLobby0,
                            typeof (Ext.events.christmas.Lobby0.Lobby).GetTypeInfo().GetCustomAttribute<SceneResourceAttribute>().SceneObjectResourcePath
                        },
                        {
                            GameFeature.ChristmasLobby1,
                            typeof (Ext.events.christmas.Lobby1.Lobby).GetTypeInfo().GetCustomAttribute<SceneResourceAttribute>().SceneObjectResourcePath
                        },
                        {
                            GameFeature.ChristmasLobby2,
                            typeof (Ext.events.christmas.Lobby2.Lobby).GetTypeInfo().GetCustomAttribute<SceneResourceAttribute>().SceneObjectResourcePath
                        }
                    }
                },
                {
                    typeof(StartScreen), new Dictionary<GameFeature, string>
                    {
                        {
                            GameFeature.ChristmasLobby0,
                            typeof (Ext.events.OneYearAnniversary.Start.StartScreen).GetTypeInfo().GetCustomAttribute<SceneResourceAttribute>().SceneObjectResourcePath
                        }
                    }
                }
            };

        public EventThemeService(UIFactory uiFactory)
        {
            _uiFactory = uiFactory;
        }

        /// <summary>
        /// True only when T is exactly one of the configured root types.
        /// </summary>
        public bool HasExtConfig<T>()
        {
            return _themeConfig.ContainsKey(typeof (T));
        }
        
        /// <summary>
        /// Returns null, not an empty dictionary, for unconfigured types; otherwise it returns the
        /// service's own inner dictionary, so changes made by a caller persist.
        /// </summary>
        public Dictionary<GameFeature, string> GetTypeConfig<T>()
        {
            if (!HasExtConfig<T>())
            {
                return null;
            }

            return _themeConfig[typeof(T)];
        }

        /// <summary>
        /// Only delegates to GetSceneObjectByPath; WithExternalTheme catches ResourceException
        /// around this call.
        /// </summary>
        public SceneObject CreateAndInitializeExternal(string resPath)
        {
            var sceneObject = _uiFactory.GetSceneObjectByPath(resPath);

            return sceneObject;
        }
    }
}
