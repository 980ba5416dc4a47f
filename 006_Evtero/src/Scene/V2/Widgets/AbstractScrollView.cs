/*
 * Keeps a scrolling view's children in step with a data model by building item views only for the
 * indexes that are currently visible. Subclasses supply the layout: they report the visible
 * indexes with their rectangles, compute geometry and record item sizes, with each batch of
 * changes wrapped in BeginUpdateContent and EndUpdateContent. UpdateContent reuses the contexts
 * that are already shown and creates missing ones through the binding. It returns contexts that
 * scrolled out of view to the binding's cache. Scrolling, model changes, binding changes and
 * size-mode changes all lead back to UpdateContent.
 */
using System;
using System.Collections.Generic;

using Evtero.Components;
using Evtero.MVC;
using Index = Evtero.MVC.Index;

namespace Evtero.Scene.V2.Widgets {

    public abstract class AbstractScrollView: ScrollArea {

        protected IDataModel AbstractModel;

        /// <summary>
        /// Binding is assigned through its setter before the two lists exist. This works because
        /// _binding is still null, so the setter skips FlushCache.
        /// </summary>
        protected AbstractScrollView(Game game, IDataViewBinding binding): base(game, Size.Empty) {
            Binding = binding;
            _currentList = new LinkedList<ScrollItemContext>();
            _tempList = new LinkedList<ScrollItemContext>();
            // Every scroll offset change rebuilds the visible set and moves the items that are
            // reused onto their new rectangles.
            Scroll += (Vector2D offset) =>
                      {
                          UpdateContent(true);
                      };
        }

        public event Action<Index> IndexTouch;

        public event Action<Index> IndexTouchUp;

        public abstract List<VisualIndex> VisibleIndexes();

        public abstract RectangleF VisualRect(Index index);

        /// <summary>
        /// Geometry must be computed before UpdateContent, because VisibleIndexes depends on the
        /// layout.
        /// </summary>
        protected override void OnInitialize() {
            base.OnInitialize();
            UpdateGeometry();
            UpdateContent(true);
        }

        /// <summary>
        /// Shown items are handed back to the binding's cache before the binding is deinitialized.
        /// </summary>
        protected override void OnDeinitialize() {
            FlushCache();
            if (Binding != null) {
                Binding.Deinitialize();
            }
            base.OnDeinitialize();
        }

        public void AddContent(IScrollItem itemView) {
            if (itemView != null) {
                for (int i = 0, len = itemView.Views.Count; i < len; i++) {
                    ContentView.AddChild((SceneObject) itemView.Views[i]);
                }
            }
        }

        /// <summary>
        /// Detaches every view of the item from ContentView. A null item is ignored, which lets
        /// FlushCache pass contexts that never produced an item.
        /// </summary>
        public void RemoveContent(IScrollItem itemView, ComponentRemoveMode mode) {
            if (itemView != null) {
                for (int i = 0, len = itemView.Views.Count; i < len; i++) {
                    ContentView.RemoveChild((SceneObject) itemView.Views[i], mode);
                }
            }
        }

        /// <summary>
        /// Changing the mode rebuilds the layout and content only once the view is initialized;
        /// before that the new value is just stored.
        /// </summary>
        public SizeMode SizeMode {
            get {
                return _sizeMode;
            }
            set {
                if (_sizeMode != value) {
                    _sizeMode = value;
                    if (IsInitialized) {
                        UpdateGeometry();
                        UpdateContent(true);
                    }
                }
            }
        }

        public virtual IDataModel DataModel {
            get {
                return AbstractModel;
            }
            // Moves the DataChanged subscription from the old model to the new one, using the
            // OnModelChanged overload that matches the event's delegate type. A full refresh runs
            // even when the same model is assigned again.
            set {
                if (AbstractModel != null) {
                    AbstractModel.DataChanged -= OnModelChanged;
                }
                AbstractModel = value;
                if (AbstractModel != null) {
                    AbstractModel.DataChanged += OnModelChanged;
                }
                OnModelChanged();
            }
        }

        public IDataViewBinding Binding {
            get {
                return _binding;
            }
            set {
                // Flushing has to happen while the old binding is still set, because FlushCache
                // returns contexts through Binding. Flushing after the swap would hand the old
                // binding's items to the new one.
                if (_binding != null) {
                    FlushCache();
                    _binding.ItemSizeChanged -= OnObjectSizeChanged;
                }
                _binding = value;
                if (_binding != null) {
                    _binding.ItemSizeChanged += OnObjectSizeChanged;
                }
                OnBindingChanged();
            }
        }

        /// <summary>
        /// Builds the next visible set in _tempList. Each visible index that is found in
        /// _currentList is moved out of it. Any index not found gets a new context from the
        /// binding, is placed at its rectangle and is added as content. Whatever is left in
        /// _currentList has scrolled out of view, so FlushCache detaches and caches it. The lists
        /// are then swapped. Because FlushCache clears _currentList, _tempList is empty again
        /// before the next call. The search is linear, so each call costs about visible × shown
        /// comparisons.
        /// </summary>
        protected void UpdateContent(Boolean setNewPositions) {
            if (DataModel != null && Binding != null) {
                BeginUpdateContent();
                List<VisualIndex> displayedItemsList = VisibleIndexes();
                foreach (VisualIndex vIndex in displayedItemsList) {
                    LinkedListNode<ScrollItemContext> listNode = null;
                    for (listNode = _currentList.First; listNode != null; listNode = listNode.Next) {
                        if (listNode.Value.Index == vIndex.Index) {
                            break;
                        }
                    }
                    ScrollItemContext itemContext;
                    if (listNode == null) {
                        itemContext = Binding.CreateItemContext(vIndex.Index, DataModel.Data(vIndex.Index));
                        if (itemContext.ScrollItem != null) {
                            // Order is read from AbstractModel directly. In the base class this is
                            // the same object that DataModel returns.
                            itemContext.SetOrder(AbstractModel.OrderRole(vIndex.Index));
                            foreach (SceneObject v in itemContext.ScrollItem.Views) {
                                v.TransformModel.Position = new Vector2D(vIndex.VisualRect.X, vIndex.VisualRect.Y);
                            }
                            // In Fixed mode the layout learns each item's size as soon as it is
                            // created. In other modes the layout relies on ItemSizeChanged
                            // instead.
                            if (_sizeMode == SizeMode.Fixed) {
                                Size size = itemContext.ScrollItem.ItemSize;
                                SetContentSize(size, vIndex.Index);
                            }
                            AddContent(itemContext.ScrollItem);
                        }
                    } else {
                        itemContext = listNode.Value;
                        // When setNewPositions is false, as it is after a partial model refresh,
                        // reused items keep their current positions.
                        if (itemContext.ScrollItem != null && setNewPositions) {
                            foreach (SceneObject child in itemContext.ScrollItem.Views) {
                                child.TransformModel.Position = new Vector2D(vIndex.VisualRect.X, vIndex.VisualRect.Y);
                            }
                        }
                        // Removing the node keeps the reused context out of the FlushCache pass
                        // that follows.
                        _currentList.Remove(listNode);
                    }
                    // A context is kept even when it has no ScrollItem, so that the same index is
                    // not rebuilt on every pass.
                    _tempList.AddLast(itemContext);

                }
                FlushCache();
                LinkedList<ScrollItemContext> swapList = _tempList;
                _tempList = _currentList;
                _currentList = swapList;
                EndUpdateContent();
            }
        }

        /// <summary>
        /// Only items that are currently shown react to a size change. The first matching entry
        /// updates its index's size inside its own Begin/End pair.
        /// </summary>
        protected void OnObjectSizeChanged(IScrollItem so, Size size) {
            LinkedListNode<ScrollItemContext> node = null;
            for (node = _currentList.First; node != null; node = node.Next) {
                IScrollItem item = node.Value.ScrollItem;
                // Entries without a scroll item are skipped, since item is dereferenced when
                // comparing.
                if (item != null && item.Equals(so)) {
                    BeginUpdateContent();
                    SetContentSize(size, node.Value.Index);
                    EndUpdateContent();
                    break;
                }
            }
        }

        /// <summary>
        /// Refreshes only the shown entries whose row and column lie inside the inclusive rectangle
        /// from leftTop to rightBottom. For example, rows 2 to 4 of column 0 refresh rows 2, 3 and
        /// 4, while row 5 is left alone. An item the binding cannot update in place is cached and
        /// detached. UpdateContent(false) then recreates it without moving the other items.
        /// </summary>
        protected virtual void OnModelChanged(Index leftTop, Index rightBottom, int role) {
            if (IsInitialized && leftTop.IsValid && rightBottom.IsValid &&
                ReferenceEquals(leftTop.Model, rightBottom.Model) &&
                ReferenceEquals(leftTop.Model, DataModel)) {
                LinkedListNode<ScrollItemContext> currentNode = null;
                List<LinkedListNode<ScrollItemContext>> removeNodeList = new List<LinkedListNode<ScrollItemContext>>();
                for (currentNode = _currentList.First; currentNode != null; currentNode = currentNode.Next) {
                    Index index = currentNode.Value.Index;
                    ScrollItemContext itemContext = currentNode.Value;
                    IScrollItem item = itemContext.ScrollItem;
                    if (index.Column >= leftTop.Column && index.Column <= rightBottom.Column &&
                        index.Row >= leftTop.Row && index.Row <= rightBottom.Row) {
                        // SetData returning false means the existing item cannot take the new
                        // data, so that entry is recreated rather than updated.
                        if (item == null || !Binding.SetData(index, item, DataModel.Data(index), role)) {
                            Binding.CacheItemContext(itemContext);
                            RemoveContent(item, ComponentRemoveMode.Remove);
                            removeNodeList.Add(currentNode);
                        } else {
                            if (_sizeMode == SizeMode.Fixed) {
                                Size size = item.ItemSize;
                                SetContentSize(size, index);
                            }
                        }
                    }
                }
                // Nodes are collected and removed after the loop. LinkedList.Remove clears a
                // node's Next, which would end the walk early if done inside it.
                for (int i = 0, len = removeNodeList.Count; i < len; ++i) {
                    _currentList.Remove(removeNodeList[i]);
                }
                UpdateContent(false);
            }
        }

        protected virtual void DoIndexTouch(Index index) {
            if (IndexTouch != null) {
                IndexTouch(index);
            }
        }
        protected virtual void DoIndexTouchUp(Index index) {
            if (IndexTouchUp != null) {
                IndexTouchUp(index);
            }
        }

        protected virtual void OnBindingChanged() {
            if (IsInitialized) {
                UpdateGeometry();
                UpdateContent(true);
            }
        }

        /// <summary>
        /// A whole-model change discards every shown item, because stale contexts could belong to
        /// different data.
        /// </summary>
        protected virtual void OnModelChanged() {
            if (IsInitialized) {
                FlushCache();
                UpdateGeometry();
                UpdateContent(true);
            }
        }

        protected abstract void BeginUpdateContent();

        protected abstract void EndUpdateContent();

        protected abstract void UpdateGeometry();

        protected abstract void SetContentSize(Size size, Index index);

        /// <summary>
        /// Every shown context is detached from ContentView and returned to Binding's cache, and
        /// _currentList is left empty.
        /// </summary>
        private void FlushCache() {
            LinkedListNode<ScrollItemContext> node = null;
            for (node = _currentList.First; node != null; node = node.Next) {
                ScrollItemContext itemContext = node.Value;
                RemoveContent(itemContext.ScrollItem, ComponentRemoveMode.Remove);
                Binding.CacheItemContext(itemContext);
            }
            _currentList.Clear();
        }

        /// <summary>
        /// The binding is disposed only on an explicit dispose, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && _binding != null) {
                _binding.Dispose();
            }
            base.Dispose(disposing);
        }

        private SizeMode _sizeMode;

        /// <summary>
        /// Holds the contexts that are currently shown, in the order they were last made visible.
        /// </summary>
        private LinkedList<ScrollItemContext> _currentList;

        /// <summary>
        /// Scratch list for UpdateContent. It is empty between calls.
        /// </summary>
        private LinkedList<ScrollItemContext> _tempList;

        private IDataViewBinding _binding;
    }
}
