/*
 * Extension helpers for event theming on scene objects: overlaying a themed scene's top-level
 * children onto an existing scene, adding a downloaded image as a stretched background, and
 * fetching a sound container while optionally detaching its streaming sounds. Removals, disposals
 * and the background insertion are handed to the game thread through
 * GameThreadEnvironment.MarshalAsync. In WithExternalTheme, the lookups and AddChild run on the
 * calling thread.
 */
using System.Linq;
using System.Threading.Tasks;

using Evtero;
using Evtero.Components;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Renderers;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;

using SF.Common.Network;
using SF.Common.Resources;
using SF.Common.UI;
using SF.Common.UI.Controls;
using SF.Common.Utils;

using BRITEVEX.Shared.Common.Model;


namespace SOLMETOR.Areas.EventTheme
{
    public static class SceneObjectExtension
    {
        /// <summary>
        /// Selects themes by the session's enabled features and discards the chosen theme id.
        /// </summary>
        public static T WithExternalTheme<T>(this T sceneObject, EventThemeService themeService, GameSession gameSession) where T : SceneObject
        {
            int nop;
            return sceneObject.WithExternalTheme(themeService, gameSession, out nop);
        }

        /// <summary>
        /// Without a session: true makes every configured theme eligible, false applies nothing.
        /// </summary>
        public static T WithExternalTheme<T>(this T sceneObject, EventThemeService themeService, bool forceEnabled) where T : SceneObject
        {
            int nop;
            return sceneObject.WithExternalTheme(themeService, null, out nop, forceEnabled);
        }

        /// <summary>
        /// Returns the same sceneObject, changed in place when a theme applies; themeId receives
        /// the chosen GameFeature as an int.
        /// </summary>
        public static T WithExternalTheme<T>(this T sceneObject, EventThemeService themeService, 
            GameSession gameSession, out int themeId, bool forceEnabled = false) where T : SceneObject
        {
            // Stays -1 unless a theme is selected; it is set even if loading that theme later
            // throws ResourceException.
            themeId = -1;

            string externalTheme = null;
            var typeConfig = themeService.GetTypeConfig<T>();

            if (typeConfig == null)
            {
                return sceneObject;
            }

            // Does not break, so the last eligible entry in enumeration order wins; with
            // ChristmasLobby0 and ChristmasLobby2 both enabled for Lobby, ChristmasLobby2's path
            // is used.
            foreach (var typeConfigTheme in typeConfig)
            {
                if(gameSession == null && !forceEnabled)
                    continue;
                // When a session is given, forceEnabled is ignored and only features the session
                // enables qualify.
                if (gameSession != null && !gameSession.IsFeatureEnabled(typeConfigTheme.Key)) continue;
                externalTheme = typeConfigTheme.Value;
                themeId = (int) typeConfigTheme.Key;
            }

            if (externalTheme != null)
            {
                try
                {
                    var externalSceneObject = themeService.CreateAndInitializeExternal(externalTheme);
                    
                    // Only direct children of the themed root are used; each one with an Id
                    // replaces content in the object found under that Id in the target.
                    foreach (var child in externalSceneObject.FindByType<SceneObject>().Where(item => item.Parent == externalSceneObject))
                    {
                        if (child.Id != null)
                        {
                            var original = sceneObject.FindById<SceneObject>(child.Id);

                            if (original != null)
                            {
                                // A direct child of the target sharing the Id is replaced content,
                                // for example from an earlier theme; it is detached with KeepAlive
                                // rather than destroyed.
                                var prevObject = original.FindAllById<SceneObject>(child.Id).FirstOrDefault(o => o.Parent == original);

                                if (prevObject != null)
                                {
                                    sceneObject.Game.Platform.GameThreadEnvironment.MarshalAsync(() => original.RemoveChild(prevObject, ComponentRemoveMode.KeepAlive));
                                }

                                var sounds = original.FindByType<StreamingSceneObject>();

                                // If the target holds streaming sounds, its state machine gets
                                // "stop", and sounds with a decoder are removed with
                                // StopStreaming.
                                if (sounds.Count > 0)
                                {
                                    if (original.StateMachine != null)
                                        original.PostStateMachineEvent("stop");

                                    foreach (var sound in sounds)
                                    {
                                        if (sound.StreamingPlayer.Decoder != null)
                                            sceneObject.Game.Platform.GameThreadEnvironment
                                            .MarshalAsync(() => original.RemoveChild(sound, ComponentRemoveMode.StopStreaming));
                                    }
                                }

                                // Moves the themed child out of the themed root and under the
                                // target.
                                original.AddChild(child.ExtractedFromParent());
                            }
                        }
                    }

                    // The themed root is disposed on the game thread once its children have been
                    // moved out.
                    sceneObject.Game.Platform.GameThreadEnvironment
                        .MarshalAsync(() => externalSceneObject.Dispose());
                }
                catch (ResourceException)
                {
                    
                }
            }

            return sceneObject;
        }

        /// <summary>
        /// Downloads url into a WebImageSceneObject; on success it is added as a full-size
        /// stretched child at the origin, on failure it is disposed, and sceneObject is returned
        /// either way.
        /// </summary>
        public static async Task<T> WithCustomBackground<T>(this T sceneObject, string url, Game game, 
            WebImageLoader webImageLoader) where T: SceneObject
        {
            var customBackground = new WebImageSceneObject(game, webImageLoader, true);

            if (await customBackground.LoadImageAsync(url))
            {
                sceneObject.Game.Platform.GameThreadEnvironment.MarshalAsync(() =>
                {
                    // Read inside the marshalled action, so the size is taken when the action
                    // runs.
                    customBackground.Size = sceneObject.Size;
                    customBackground.TransformModel.Position = Vector2D.Zero;
                    customBackground.NormalSpriteRenderer.StretchMode = StretchMode.Stretch;
                    sceneObject.AddChild(customBackground);
                });
            }
            else
            {
                sceneObject.Game.Platform.GameThreadEnvironment.MarshalAsync(() =>
                {
                    customBackground.Dispose();
                });
            }

            return sceneObject;
        }

        /// <summary>
        /// Returns the object with Id containerName, or null when it is absent.
        /// </summary>
        public static SceneObject GetSoundContainer<T>(this T sceneObject, string containerName, 
            bool cleanFromSounds, System.Threading.CancellationToken stopToken) where T : SceneObject
        {
            SceneObject soundContainer = null;

            var soundContainerOrg = sceneObject.FindById<SceneObject>(containerName);

            if (soundContainerOrg != null)
            {
                if (cleanFromSounds)
                {
                    // With cleanFromSounds, every StreamingSceneObject found under the container
                    // is detached with KeepAlive rather than stopped.
                    foreach (var s in soundContainerOrg.FindByType<StreamingSceneObject>())
                    {
                        var sound = s;
                        if (sound == null) continue;

                        sceneObject.Game.Platform.GameThreadEnvironment
                        .MarshalAsync(() => soundContainerOrg.RemoveChild(sound, ComponentRemoveMode.KeepAlive));
                    }
                }
                
                soundContainer = soundContainerOrg;
            }

            return soundContainer;
        }
    }
}
