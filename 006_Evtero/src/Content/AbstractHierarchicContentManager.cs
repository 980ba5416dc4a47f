/*
 * Links content managers into a parent/child tree in which lookups fall back upward. OpenStream
 * and Load first ask this level's OpenContentStream or ContentLoad and, on null, delegate to the
 * parent, which may fall back further. Parent, AddChild and RemoveChild keep both ends of a link
 * consistent by calling one another, and their guards stop those mutual calls from recursing.
 * UnloadHierarchy unloads this node and its direct children, and Dispose disposes the children.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Evtero.Utils;

namespace Evtero.Content
{
	public abstract class AbstractHierarchicContentManager : Disposable, IHierarchicContentManager
	{
		readonly List<IHierarchicContentManager> _children;
		protected IHierarchicContentManager _parent;

		protected AbstractHierarchicContentManager(IHierarchicContentManager parent)
		{
			_children = new List<IHierarchicContentManager>();
			Parent = parent;
		}

		public object Tag { get; set; }
		
		public override string ToString()
		{
			if (Tag == null)
			{
				return string.Empty;
			}
			return Tag.ToString();
		}

		public IReadOnlyList<IHierarchicContentManager> Children
		{
			get
			{
				return _children;
			}
		}

		public void AddChild(IHierarchicContentManager manager)
		{
			// The identity check makes a repeated add a no-op; it also ends the recursion when the
			// child's Parent setter calls back here.
			if (!_children.Exists(c => c == manager))
			{
				_children.Add(manager);
				manager.Parent = this;
			}
		}

		public void RemoveChild(IHierarchicContentManager manager)
		{
			// Removing a manager that is not a child does nothing; otherwise the child's parent is
			// cleared, which calls back into this method and stops at this check.
			if (_children.Exists(c => c == manager))
			{
				_children.Remove(manager);
				manager.Parent = null;
			}
		}

		public IHierarchicContentManager Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				if (value != _parent)
				{
					IHierarchicContentManager old = _parent;
					// Clearing _parent first means that when the old parent's RemoveChild sets
					// this Parent to null, the setter finds nothing to change and returns.
					_parent = null;
					if (old != null)
						old.RemoveChild(this);
					_parent = value;
					// AddChild sets this Parent to the same value again, which the inequality
					// check above turns into a no-op.
					if (_parent != null)
						_parent.AddChild(this);
				}
			}
		}

		public void UnloadHierarchy()
		{
			UnLoad();

			// Children get UnLoad, not UnloadHierarchy, so grandchildren keep their content.
			for (int i = 0; i < _children.Count; i++)
			{
				_children[i].UnLoad();
			}
		}

		public T Load<T>(string name) where T : class
		{
			return Load(typeof(T), name) as T;
		}

		public T Load<T>(ResourceInfo resourceInfo) where T : class
		{
			return Load(resourceInfo) as T;
		}

		public object Load(Type type, string name)
		{
			return Load(new ResourceInfo(type, name));
		}

		public Stream OpenStream(string name)
		{
			Stream stream = OpenContentStream(name);
			// A null at this level falls back to the parent, so a name found closer to this node
			// shadows the same name higher up.
			if (stream == null && _parent != null)
			{
				stream = _parent.OpenStream(name);
			}
			return stream;
		}

		public object Load(ResourceInfo resourceInfo)
		{
			object result = ContentLoad(resourceInfo);
			if (result == null && _parent != null)
			{
				result = _parent.Load(resourceInfo);
			}
			return result;
		}

		protected abstract Stream OpenContentStream(string name);
		protected abstract object ContentLoad(ResourceInfo resourceInfo);

		public abstract string GetDirectoryName(string path);

		public abstract string GetFileName(string path);

		public abstract string CombinePath(string path1, string path2);

		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				for (int i = 0; i < _children.Count; i++)
				{
					_children[i].Dispose();
				}
			}
		}

		public abstract void UnLoad();
	}
}
