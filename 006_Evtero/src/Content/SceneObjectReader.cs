/*
 * Builds a scene object in two steps. It first loads the SceneResource of the same name through
 * the context's content manager. It then runs the V2 scene builder on one named object in it, with
 * dependencies tried relative to the scene file's folder.
 */
using System.IO;
using Evtero.Resource.Scene.V2;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Builders.V2;
using Evtero.Utils;

namespace Evtero.Content
{
    public class SceneObjectReader : IContentTypeReader<SceneObject>
    {
        #region Fields

        /// <summary>
        /// The object built when the request is not a SceneResourceInfo; it is public and not
        /// readonly, so changing it affects later reads.
        /// </summary>
        public static string DefaultSceneObjectName = "root";

        #endregion

        #region Implementation of IContentTypeReader

        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        public SceneObject ReadType(TypeReaderContext context, object instance)
        {
            SceneObject sceneObject = null;
            SceneResource resource = context.Support.ContentManager.Load<SceneResource>(context.ResourceInfo.Name);
            if (resource != null)
            {
                string objectName = DefaultSceneObjectName;
                var info = context.ResourceInfo as SceneResourceInfo;
                if (info != null)
                {
                    objectName = info.SceneObjectName;
                }
                string relativePath = Path.GetDirectoryName(context.ResourceInfo.Name);
                // Names inside the scene are tried relative to the scene's directory first and
                // then as given, through the wrapper.
                var manager = new ContentManagerWraper(context.Support.ContentManager, relativePath);
                var builder = new SceneBuilder(context.Support.Game, manager);
                sceneObject = builder.BuildSceneObject<SceneObject>(objectName, resource);
                context.ResourceInfo.DisableCaching();
            }
            return sceneObject;
        }

        #endregion
    }
}
