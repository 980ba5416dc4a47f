/*
 * Tree node that pairs a key with a hierarchic content manager and keeps node parent links and
 * manager parent links in step. Users take a reference with Use and release it with Free or
 * Dispose, but only Dispose can unload. When Dispose drops the count to zero or below and nothing
 * in this subtree is in use, unloading climbs to the highest ancestor whose subtree is also unused
 * and unloads that manager's hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using XLog;
using System.Linq;
using System.Collections.ObjectModel;
using Evtero.Content;

namespace ContentSystem
{
	public class ContentNode : IDisposable
	{
		public readonly string Key;

		public readonly IHierarchicContentManager ContentManager;

		private readonly List<ContentNode> _children;

		private ContentNode _parent;

		private int _usageCount;

		internal ContentNode(string key, IHierarchicContentManager contentManager)
		{
			Key = key;
			ContentManager = contentManager;
			_children = new List<ContentNode>();
		}

		public ContentNode Parent 
		{
			get { return _parent; }
			// _parent is cleared before RemoveChild because RemoveChild sets Parent back to null,
			// which must hit the no-change return. AddChild re-enters this setter the same way and
			// stops at that check.
			set
			{
				if (value == _parent)
					return;
				var parent = _parent;
				_parent = null;
				if (parent != null)
					parent.RemoveChild(this);
				
				_parent = value;
				if (_parent != null)
				{
					_parent.AddChild(this);
					ContentManager.Parent = _parent.ContentManager;
				}
				else
				{
					ContentManager.Parent = null;
				}
			}
		}

		public ReadOnlyCollection<ContentNode> Children 
		{
			// Each call wraps the live list in a new read-only view; it is not a copy.
			get { return new ReadOnlyCollection<ContentNode>(_children); }
		}

		internal bool IsSelfOrChildrenAreUsed
		{
			// Recursive: true if this node or any descendant has a positive usage count.
			get { return IsUsed || Children.Any(c => c.IsSelfOrChildrenAreUsed); }
		}

		internal bool IsUsed { get { return _usageCount > 0; } }

		/// <summary>
		/// Pre-order depth-first walk with an explicit stack, so siblings are yielded in reverse
		/// order of insertion.
		/// </summary>
		public IEnumerable<ContentNode> Traverse()
		{
			var stack = new Stack<ContentNode>();
			stack.Push(this);
			do
			{
				var current = stack.Pop();
				yield return current;

				foreach (var node in current.Children)
				{
					stack.Push(node);
				}
			} while (stack.Count > 0);
		}

		internal ContentNode Use()
		{
			var usageCount = Interlocked.Increment(ref _usageCount);
			Log.Trace($"Using '{Key}', usage count {usageCount}");
			return this;
		}
		
		/// <summary>
		/// Decrements like Dispose but never unloads, so a temporary reference can be dropped while
		/// the content stays loaded.
		/// </summary>
		internal void Free()
		{
			var usageCount = Interlocked.Decrement(ref _usageCount);
			Log.Trace($"Freeing '{Key}', usage count {usageCount}");
		}

		public void Dispose()
		{
			var usageCount = Interlocked.Decrement(ref _usageCount);
			Log.Trace($"Freeing '{Key}', usage count {usageCount}");
			// The count can fall below zero after extra releases, and any value at or below zero
			// attempts an unload.
			if (usageCount <= 0)
				Unload();
		}
		
		public override string ToString()
		{
			return $"ContentNode '{Key}': {_usageCount}";
		}

		public void AddChild(ContentNode contentNode)
		{
			// This check ends the mutual recursion with the Parent setter, which calls AddChild
			// again.
			if (_children.Contains(contentNode))
				return;
			
			_children.Add(contentNode);
			contentNode.Parent = this;
		}

		public void RemoveChild(ContentNode contentNode)
		{
			if (!_children.Contains(contentNode))
				return;
			
			_children.Remove(contentNode);
			contentNode.Parent = null;
		}

		private void Unload()
		{
			if (IsSelfOrChildrenAreUsed)
			{
				Log.Trace($"Unloading '{Key}' skipped as children are in use");
				return;
			}

			Log.Trace($"Unloading '{Key}'");

			// Example: with the root used, an unused "a" and a leaf "a/b" freed to zero, the climb
			// stops at "a" and unloads from there.
			var contentNode = this;
			while (contentNode.Parent != null && !contentNode.Parent.IsSelfOrChildrenAreUsed)
				contentNode = contentNode.Parent;

			Log.Trace($"Unloading hierarchy for content manager '{contentNode.ContentManager.Tag}'");
			contentNode.ContentManager.UnloadHierarchy();
		}

		private static readonly Logger Log = LogManager.Default.GetLogger(typeof(ContentNode).Name);
	}
}
