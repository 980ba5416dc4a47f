/*
 * Loads scene, actions, state machine, sprite and polyline resources from streams. Most formats
 * are JSON documents that Parse unwraps by checking a header type and then passes to a
 * format-specific converter. Sprites are first probed for a binary form and fall back to JSON.
 */
namespace Evtero.Media
{
    using Evtero.Graphics;
    using System.Collections.Generic;
    using System.IO;

    using Evtero.Json;
    using Evtero.Resource.Polyline;
    using Evtero.Resource.Scene.V2;
    using Evtero.Resource.Sprite;

    public class DefaultResourceProvider : IResourceProvider
    {
        private readonly JsonSceneProvider _sceneJsonProvider;
        private readonly JsonActionsProvider _actionsProvider;
        private readonly JsonStateMachineProvider _machineProvider;

        public DefaultResourceProvider()
        {
            this._sceneJsonProvider = new JsonSceneProvider();
            this._actionsProvider = new JsonActionsProvider();
            // Built on the same actions provider instance that GetActionsResource uses.
            this._machineProvider = new JsonStateMachineProvider(this._actionsProvider);
        }

        /// <summary>
        /// Expects a top-level object such as {"header": {"type": "Scene"}, "resource": {...}} and
        /// returns the "resource" object; the type comparison is ordinal and case-sensitive. It
        /// returns null if the root is not an object, the header or type is missing, the type
        /// differs, or "resource" is not an object. That null is handed to the converter unchanged.
        /// </summary>
        private static Dictionary<string, object> Parse(Stream stream, string resourceType)
        {
            var dictionary = new JsonReader().Read(stream) as Dictionary<string, object>;
            if (dictionary != null)
            {
                object value;
                dictionary.TryGetValue("header", out value);
                var header = value as Dictionary<string, object>;
                if (header != null)
                {
                    header.TryGetValue("type", out value);
                    if (string.Equals(value as string, resourceType))
                    {
                        dictionary.TryGetValue("resource", out value);
                        return value as Dictionary<string, object>;
                    }
                }
            }

            return null;
        }

        public SceneResource GetSceneResource(Stream stream)
        {
            // Rewinds so the whole stream is parsed regardless of earlier reads.
            stream.Seek(0, SeekOrigin.Begin);
            Dictionary<string, object> resource = Parse(stream, "Scene");
            return this._sceneJsonProvider.GetSceneResource(resource);
        }

        public ActionsResource GetActionsResource(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            Dictionary<string, object> resource = Parse(stream, "Actions");
            return this._actionsProvider.GetActionsResource(resource);
        }

        public StateMachineResource GetStateMachineResource(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            Dictionary<string, object> resource = Parse(stream, "StateMachine");
            return this._machineProvider.GetStateMachineResource(resource);
        }

        public SpriteResource GetSpriteResource(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            // The binary check comes first; if it fails, the stream is rewound and parsed as JSON
            // with type "SpriteFrameSheet".
            if (SpriteBinaryProvider.IsCompatible(stream))
            {
                stream.Seek(0, SeekOrigin.Begin);
                return SpriteBinaryProvider.GetSpriteResource(stream);
            }

            stream.Seek(0, SeekOrigin.Begin);
            Dictionary<string, object> resource = Parse(stream, "SpriteFrameSheet");
            return SpriteFramesJsonProvider.GetSpriteResource(resource);
        }

        public PolylineSheet GetPolylineSheet(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            Dictionary<string, object> resource = Parse(stream, "PolylineSheet");
            return PolylineSheetJsonProvider.GetPolylineSheet(resource);
        }

    }
}
