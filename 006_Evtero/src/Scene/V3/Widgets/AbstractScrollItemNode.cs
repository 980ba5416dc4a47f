/*
 * Keeps scroll items on screen for whichever data-model indexes are currently visible, reusing the
 * item contexts it already has and returning the rest to the binding's cache. Subclasses supply
 * layout: which indexes are visible and where they sit (VisibleIndexes), geometry and content
 * size, and the Begin/End brackets around each update. UpdateContent does the reconciling. It runs
 * on initialize, on every scroll, after a size-mode, binding or model change, and after a partial
 * data change. The items currently shown live in _currentList. _tempList is scratch space that is
 * filled during a pass and then swapped in.
 */
using System;
using System.Collections.Generic;
using Evtero.MVC;
using Index = Evtero.MVC.Index;
using Evtero.Graphics;
using Evtero.Components;
using Evtero.Events;
using Evtero.Utils;

namespace Evtero.Scene.V3.Widgets
{
	public abstract class AbstractScrollItemNode : ScrollAreaNode
	{
		#region Events

		public event Action<Index> IndexTouch;
		public event Action<Index> IndexTouchUp;

		#endregion

		#region Protected fields

		protected IDataModel Model;

		protected SizeMode sizeMode;

		#endregion

		#region Private fields
		
		/// <summary>
		/// Holds the contexts whose views are in ContentView now. Each is removed from here when it
		/// is reused, flushed, or dropped after a failed data update.
		/// </summary>
		private LinkedList<ScrollItemContext> _currentList;
		/// <summary>
		/// Is empty between passes. During UpdateContent it collects the contexts for the new
		/// visible set, then swaps roles with _currentList.
		/// </summary>
		private LinkedList<ScrollItemContext> _tempList;

		private IDataViewBinding _binding;

		#endregion

		#region Constructor

		protected AbstractScrollItemNode (Game game, IDataViewBinding binding) : base (game, Size.Empty)
		{
			// This runs through the setter, so it subscribes to ItemSizeChanged. _binding is still
			// null at this point, so no flush is attempted on the not-yet-created lists.
			Binding = binding;

			_currentList = new LinkedList<ScrollItemContext> ();
			_tempList = new LinkedList<ScrollItemContext> ();

			// Every scroll repositions reused items as well, because their visual rects move with
			// the offset.
			Scroll += (offset) => {
				UpdateContent (true);
			};
		}
		
		#endregion

		#region Inherited abstract methods
		
		public abstract List<VisualIndex> VisibleIndexes ();
		public abstract RectangleF VisualRect (Index index);
		
		#endregion

		#region Protected Template methods

		protected override void OnInitialize ()
		{
			base.OnInitialize ();

			UpdateGeometry ();
			UpdateContent (true);
		}

		protected override void OnDeinitialize ()
		{
			// Views are removed and their contexts are handed back to the binding's cache before
			// the binding itself is deinitialized.
			FlushCache ();

			// Binding Unloaded
			if (Binding != null) {
				Binding.Deinitialize ();
			}

			base.OnDeinitialize ();
		}

		protected abstract void BeginUpdateContent ();
		protected abstract void EndUpdateContent ();
		
		protected abstract void UpdateGeometry ();
		protected abstract void SetContentSize (Size size, Index index);

		#endregion

		#region Content methods
		
		public void AddContent (IScrollItem itemView)
		{
			if (itemView != null) {
				// Each view is cast through object to AbstractNode. A null item adds nothing.
				for (var i = 0; i < itemView.Views.Count; ++i) {
					ContentView.AddChild ((AbstractNode)(object)itemView.Views [i]);
				}
			}
		}
		
		public void RemoveContent (IScrollItem itemView, ComponentRemoveMode mode)
		{
			if (itemView != null) {
				for (var i = 0; i < itemView.Views.Count; ++i) {
					ContentView.RemoveChild ((AbstractNode)(object)itemView.Views [i], mode);
				}
			}
		}
		
		#endregion

		#region Controller

		public SizeMode SizeMode
		{
			get {
				return sizeMode;
			}
			set {
				// Geometry and content are rebuilt only on a real change, and only once
				// initialized. Before that, OnInitialize picks up the value.
				if (sizeMode != value) {
					sizeMode = value;
					if (IsInitialized) {
						UpdateGeometry ();
						UpdateContent (true);
					}
				}
			}
		}

		public virtual IDataModel DataModel
		{
			get { return Model; }
			
			set {
				// Unsubscribes from the old model so that it no longer drives this node. The full
				// refresh runs even when the same model is assigned again.
				if (Model != null) {
					Model.DataChanged -= OnModelChanged;
				}
				
				Model = value;
				
				if (Model != null) {
					Model.DataChanged += OnModelChanged;
				}
				
				OnModelChanged ();
			}
		}

		public IDataViewBinding Binding
		{
			get {
				return _binding;
			}
			set {
				// The flush has to happen before _binding is replaced, so that each cached context
				// goes back to the binding that created it.
				if (_binding != null) {
					FlushCache ();
					
					_binding.ItemSizeChanged -= OnObjectSizeChanged;
				}
				
				_binding = value;
				
				if (_binding != null) {
					_binding.ItemSizeChanged += OnObjectSizeChanged;
				}

				OnBindingChanged ();
			}
		}

		/// <summary>
		/// For each visible index it searches _currentList linearly for a context with that index.
		/// A match is moved over; otherwise the binding creates a new one. Whatever is left over
		/// has scrolled out and is flushed. Example: current 3,4,5 and visible 4,5,6 means 4 and 5
		/// are reused, 6 is created and 3 is cached.
		/// </summary>
		protected void UpdateContent (bool setNewPositions)
		{
			if (DataModel != null && Binding != null) {
				BeginUpdateContent ();

				var visibleIndexes = VisibleIndexes ();
				var count = visibleIndexes.Count;

				LinkedListNode<ScrollItemContext> node;

				for (var i = 0; i < count; ++i) {
					var wrapper = visibleIndexes [i];

					// Find reusable or create new

					node = null;
					node = _currentList.First;

					while (node != null) {
						if (node.Value.Index == wrapper.Index) {
							// Reuse
							break;
						}

						node = node.Next;
					}

					ScrollItemContext itemContext;
					
					// New contexts are always positioned, whatever setNewPositions says. Only
					// reused ones depend on the flag.
					if (node == null) {
						// New
						
						var index = wrapper.Index;

						itemContext = Binding.CreateItemContext (index, DataModel.Data (index));
						
						if (itemContext.ScrollItem != null) {
							itemContext.SetOrder (Model.OrderRole (index));

							var view = itemContext.ScrollItem.Views;

							for (var j = 0; j < view.Count; ++j) {
								var v = (AbstractNode)(object)view [j];
								v.TransformModel.Position = new Vector2D (
									wrapper.VisualRect.X,
									wrapper.VisualRect.Y);
							}

							// In AutoSize mode each item's own size is reported to the layout for
							// its index.
							if (sizeMode == SizeMode.AutoSize) {							
								var size = itemContext.ScrollItem.ItemSize;
								SetContentSize (size, index);
							}

							AddContent (itemContext.ScrollItem);
						}
					} else {
						itemContext = node.Value;
						
						if (itemContext.ScrollItem != null & setNewPositions) {
							var view = itemContext.ScrollItem.Views;
							for (var j = 0; j < view.Count; ++j) {
								var v = (AbstractNode)(object)view [j];
								v.TransformModel.Position = new Vector2D (
									wrapper.VisualRect.X,
									wrapper.VisualRect.Y);
							}
						}

						// Removing the matched node means that what remains in _currentList after
						// the loop is exactly the set no longer visible.
						_currentList.Remove (node);
					}
					
					_tempList.AddLast (itemContext);
				}

				FlushCache ();

				// Swap
				LinkedList<ScrollItemContext> pTemp = _tempList;
				// After FlushCache the old current list is empty, so it becomes the empty scratch
				// list for the next pass.
				_tempList = _currentList;
				_currentList = pTemp;
				
				EndUpdateContent ();
			}
		}

		/// <summary>
		/// Only the first context whose item equals the sender gets its size updated. If that item
		/// is not currently shown, nothing happens.
		/// </summary>
		protected void OnObjectSizeChanged (IScrollItem so, Size size)
		{
			var node = _currentList.First;

			while (node != null) {
				var itemView = node.Value.ScrollItem;
				if (itemView != null && itemView.Equals (so)) {
					BeginUpdateContent ();

					SetContentSize (size, node.Value.Index);

					EndUpdateContent ();

					break;
				}

				node = node.Next;
			}
		}

		/// <summary>
		/// The change is ignored unless both corners are valid and belong to this node's DataModel.
		/// The range is inclusive on rows and columns.
		/// </summary>
		protected virtual void OnModelChanged (Index leftTop, Index rightBottom, int role)
		{
			if (IsInitialized &&
			    leftTop.IsValid && rightBottom.IsValid &&
			    leftTop.Model == rightBottom.Model && leftTop.Model == DataModel) {

				LinkedListNode<ScrollItemContext> node = null;
				List<LinkedListNode<ScrollItemContext>> deadNodes = new List<LinkedListNode<ScrollItemContext>> ();

				node = _currentList.First;
				while (node != null) {
					var index = node.Value.Index;
					var itemContext = node.Value;
					var view = itemContext.ScrollItem;
					
					if (index.Column >= leftTop.Column &&
					    index.Column <= rightBottom.Column &&
					    index.Row >= leftTop.Row &&
					    index.Row <= rightBottom.Row) {

						// If the binding cannot update a view in place, its context is cached and
						// its views removed. The final UpdateContent(false) then recreates that
						// index, because it is no longer in _currentList.
						if (view == null || !Binding.SetData (index, view, DataModel.Data (index), role)) {
							// Can't set view. Remove and cache it.
							Binding.CacheItemContext (itemContext);
							
							RemoveContent (view, ComponentRemoveMode.Remove);

							deadNodes.Add (node);
						} else if (sizeMode == SizeMode.AutoSize) {
							var size = view.ItemSize;
							SetContentSize (size, index);
						}
					}

					node = node.Next;
				}
				
				// Dead nodes are removed only after the walk, because removing a node while
				// traversing would break node.Next.
				var count = deadNodes.Count;
				for (var i = 0; i < count; ++i) {
					_currentList.Remove (deadNodes [i]);
				}

				// Reused items keep their positions here. Only the recreated ones are placed
				// again.
				UpdateContent (false);
			}
		}

		protected virtual void DoIndexTouch (Index index)
		{
			if (IndexTouch != null) {
				IndexTouch (index);
			}
		}

		protected virtual void DoIndexTouchUp (Index index)
		{
			if (IndexTouchUp != null) {
				IndexTouchUp (index);
			}
		}

		protected virtual void OnBindingChanged ()
		{
			if (IsInitialized) {
				UpdateGeometry ();
				UpdateContent (true);
			}
		}

		/// <summary>
		/// A whole-model change drops every shown item before rebuilding, so no context survives
		/// across models.
		/// </summary>
		protected virtual void OnModelChanged ()
		{
			if (IsInitialized) {
				FlushCache ();
				UpdateGeometry ();
				UpdateContent (true);
			}
		}

		#endregion

		#region Private methods

		private void FlushCache ()
		{
			LinkedListNode<ScrollItemContext> node = null;
			
			node = _currentList.First;
			while (node != null) {
				var itemContext = node.Value;
				var view = itemContext.ScrollItem;
				
				RemoveContent (view, ComponentRemoveMode.Remove);
				Binding.CacheItemContext (itemContext);

				node = node.Next;
			}
			
			_currentList.Clear ();
		}
		
		#endregion

		#region IDisposable implementation

		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				if (_binding != null) {
					_binding.Dispose ();
				}
			}

			base.Dispose (disposing);
		}

		#endregion
	}
}
