/*
 * Content manager arranged as a tree: Parent and Children links, AddChild and RemoveChild to edit
 * them, and UnloadHierarchy beside the inherited UnLoad.
 */
namespace Evtero.Content
{
    using System.Collections.Generic;

    public interface IHierarchicContentManager : IContentManager
    {
        IHierarchicContentManager Parent { get; set; }
        IReadOnlyList<IHierarchicContentManager> Children { get; }

        void AddChild(IHierarchicContentManager manager);
        void RemoveChild(IHierarchicContentManager manager);

        void UnloadHierarchy();
    }
}
