using System;
using System.Reflection;
using Evtero.Content;
using Evtero.Scene.V2;
using SF.Common.Resources;

namespace SF.Common.UI
{
    /// <summary>
    /// Builds scene objects from the first of the given paths that loads, in the folder's content
    /// manager.
    /// </summary>
    public class SceneFactory
    {
        public SceneObject CreateAndInitialize(IHierarchicContentManager contentManager, string[] paths)
        {
            var sceneObject = Create(contentManager, paths);
            sceneObject?.Initialize();
            return sceneObject;
        }

        public SceneObject Create(IHierarchicContentManager contentManager, string[] paths)
        {
            foreach (var path in paths)
            {
                try
                {
                    var sceneObject = contentManager.Load<SceneObject>(path);
                    if (sceneObject != null)
                    {
                        return sceneObject;
                    }
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        public static string GetControlResourcePath(Type type)
        {
            var attribute = type.GetTypeInfo().GetCustomAttribute<SceneResourceAttribute>();
            if (attribute == null)
            {
                throw new InvalidOperationException($"Type \"{type.Name}\" has no SceneResourceAttribute defined");
            }
            return attribute.SceneObjectResourcePath;
        }

        /// <summary>
        /// The folder of the type's scene, the key its content manager is registered under.
        /// </summary>
        public static string ResolveContentManager(Type type)
        {
            return (System.IO.Path.GetDirectoryName(GetControlResourcePath(type)) ?? string.Empty).Replace('\\', '/');
        }
    }
}
