/*
 * Describes one drawable icon by scene object, id, position and scale, plus a scene object that
 * holds the list to draw.
 */
using System.Collections.Generic;
using Evtero.Scene.V2;
using Evtero;

namespace ReelsEngine.ReelsSceneObjects
{
    /// <summary>
    /// A struct, so editing an element taken from the list changes only a copy until it is written
    /// back.
    /// </summary>
    public struct IconsInfo
    {
        public SceneObject Icon;
        public int Id;
        public Vector2D Position;
        public Vector2D Scale;
    }

    public interface IReelsIconsObject
    {
        List<IconsInfo> DrawableIcons { get; set; }
    }
}
