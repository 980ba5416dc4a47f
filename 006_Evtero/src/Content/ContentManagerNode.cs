/*
 * Combines several content managers into one node of a content hierarchy. Stream and load requests
 * are answered by the first child that returns non-null, while unloading and disposing are passed
 * to every child. List order is lookup priority, and disposing the node disposes each child it
 * holds.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Evtero.Content
{
    public class ContentManagerNode : AbstractHierarchicContentManager
    {
        #region Implementation
        /// <summary>
        /// Child managers in the order they were added, so earlier entries win lookups; duplicates
        /// are allowed, and RemoveContent drops only the first match.
        /// </summary>
        private readonly List<IContentManager> _contents;
        public ContentManagerNode(IHierarchicContentManager parent)
            : base(parent)
        {
            _contents = new List<IContentManager>();
        }

        /// <summary>
        /// Builds a node with no parent.
        /// </summary>
        public ContentManagerNode()
            : this(null)
        {
        }

        #endregion

        #region Properties

        public IReadOnlyList<IContentManager> Contents
        {
            get { return _contents; }
        }

        #endregion

        #region Methods

        public void AddContent(IContentManager content)
        {
            _contents.Add(content);
        }

        public void RemoveContent(IContentManager content)
        {
            _contents.Remove(content);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Asks each child in turn and returns the first non-null stream, or null when no child has
        /// the name or the list is empty.
        /// </summary>
        protected override Stream OpenContentStream(string name)
        {
            for (int i = 0; i < _contents.Count; i++)
            {
                Stream stream = _contents[i].OpenStream(name);
                if (stream != null)
                {
                    return stream;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same first-hit search as OpenContentStream: a child returning null passes the
        /// request on to the next one.
        /// </summary>
        protected override object ContentLoad(ResourceInfo resourceInfo)
        {
            for (int i = 0; i < _contents.Count; i++)
            {
                object obj = _contents[i].Load(resourceInfo);
                if (obj != null)
                {
                    return obj;
                }
            }
            return null;
        }

        public override void UnLoad()
        {
            for (int i = 0; i < _contents.Count; i++)
            {
                _contents[i].UnLoad();
            }
        }

        public override string GetDirectoryName(string path)
        {
            throw new NotImplementedException();
        }

        public override string GetFileName(string path)
        {
            throw new NotImplementedException();
        }

        public override string CombinePath(string path1, string path2)
        {
            throw new NotImplementedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                for (int i = 0; i < _contents.Count; i++)
                {
                    _contents[i].Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
