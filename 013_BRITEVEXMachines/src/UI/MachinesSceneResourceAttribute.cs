/*
 * Attribute holding a scene object resource path, set once by the constructor and read through
 * SceneObjectResourcePath.
 */
using System;
using SF.Common.UI;

namespace BRITEVEX.Machines.UI
{
    public class MachinesSceneResourceAttribute : Attribute
    {
        public string SceneObjectResourcePath { get; private set; }

        public MachinesSceneResourceAttribute(string sceneObjectResourcePath)
            : base()
        {
            SceneObjectResourcePath = sceneObjectResourcePath;
        }
    }
}
