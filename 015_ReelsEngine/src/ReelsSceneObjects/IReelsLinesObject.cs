/*
 * Holds the colouring lines a scene object draws, and the whole list can be replaced through the
 * setter.
 */
using System.Collections.Generic;
using Evtero;
using ReelsEngine.Lines;

namespace ReelsEngine.ReelsSceneObjects
{
    public interface IReelsLinesObject
    {
        List<ColoringLine> DrawableLines { get; set; }
    }
}
