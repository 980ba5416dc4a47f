/*
 * Turns a flat AbstractContentManager into a node of the content hierarchy by passing path
 * helpers, stream opening, loading, unloading and disposal on to it. The wrapped manager is
 * disposed together with this node.
 */
using System.IO;

namespace Evtero.Content
{
    public class HierarchicContentManager : AbstractHierarchicContentManager
    {
        #region Fields

        public readonly AbstractContentManager Manager;

        #endregion

        #region Constructor

        public HierarchicContentManager(IHierarchicContentManager parent, AbstractContentManager manager)
            : base(parent)
        {
            Manager = manager;
            // Points the inner manager's reader support at this node, so readers that load
            // dependencies through Support.ContentManager go through this node rather than
            // straight to the inner manager.
            Manager.Support.ContentManager = this;
        }

        #endregion

        #region Overrides of AbstractHierarchicContentManager

        public override string GetDirectoryName(string path)
        {
            return Manager.GetDirectoryName(path);
        }

        public override string GetFileName(string path)
        {
            return Manager.GetFileName(path);
        }

        public override string CombinePath(string path1, string path2)
        {
            return Manager.CombinePath(path1, path2);
        }

        protected override Stream OpenContentStream(string name)
        {
            return Manager.OpenStream(name);
        }

        protected override object ContentLoad(ResourceInfo resourceInfo)
        {
            return Manager.Load(resourceInfo);
        }

        public override void UnLoad()
        {
            Manager.UnLoad();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Manager.Dispose();

            base.Dispose(disposing);
        }

        #endregion
    }
}
