using System;
using Evtero.Content;

namespace SF.Common.Resources
{
    /// <summary>
    /// The game's resources by folder: the bundled package plus packages added at run time.
    /// </summary>
    public interface IResourceManager : IDisposable
    {
        int CoordinateSystemHeight { get; }

        IHierarchicContentManager GetContentManager(string path);
    }
}
