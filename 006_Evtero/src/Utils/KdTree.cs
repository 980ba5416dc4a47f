/*
 * Packs rectangles into a larger area by recursive splitting. Each KdNode is either a leaf
 * covering a free or used region, or an inner node with two children. Nodes join the owning
 * KdTree's free list when constructed and leave it when filled or split; the list is kept ordered
 * by area, largest first. Insert searches the tree for a leaf that fits, and Append also enlarges
 * the root when nothing fits. Neighbouring regions are separated by a gap of one unit.
 */
using System;
using System.Collections.Generic;
using OpenTK.Graphics;
using System.Drawing;

namespace Evtero.Utils {
    class KdNodeSquareComparer : IComparer<KdNode> {
        public int Compare(KdNode x, KdNode y) {
            // Returns a negative value when x has the larger area, so a sorted list puts larger
            // areas first.
            return y.Frame.Width * y.Frame.Height - x.Frame.Width * x.Frame.Height;
        }
    }

    public class KdTree {
        public Rectangle FrameRectangle {
            get { return _root.Frame; }
        }

        public KdTree(Rectangle frame) {
            _sortedBySquareList = new List<KdNode>();
            _root = new KdNode(this, frame);
        }

        public Rectangle MaxFreeNodeFrame {
            // The free list is ordered largest first, so index 0 is the biggest free region. With
            // no free region left, reading this throws ArgumentOutOfRangeException.
            get { return _sortedBySquareList[0].Frame; }
        }

        public KdNode Insert(Size rect) {
            return _root.Insert(rect);
        }

        public KdNode Append(Size rect) {
            var node = _root.Insert(rect);
            if(node != null)
                return node;

            /* If the tree is full, grow the root either to the right or downwards,
             * whichever gives the larger area, and insert the rectangle into the added node.
             */

            var newW1 = _root.Frame.Width + rect.Width + 1;
            var newH1 = Math.Max(_root.Frame.Height, rect.Height);

            var newW2 = Math.Max(_root.Frame.Width, rect.Width);
            var newH2 = _root.Frame.Height + rect.Height + 1;

            var willSquare1 = newW1 * newH1;
            var willSquare2 = newW2 * newH2;

            // Example: a 64x64 root and a 32x80 rect give 97x80 = 7760 for growing right and
            // 64x145 = 9280 for growing down, so the tree grows down.
            if(willSquare2 > willSquare1) {
                var newRoot = new KdNode(this, new Rectangle(0, 0, newW2, newH2));
                // The constructor put the new root on the free list, but it is an inner node, so
                // it is taken off again.
                RemoveFreeKdNode(newRoot);
                // The added strip sits below the old root after the one-unit gap, spans the new
                // width, and is exactly as tall as rect, so the insert into it cannot fail.
                var newNode = new KdNode(this, new Rectangle(0, _root.Frame.Height + 1, newW2, rect.Height));
                newRoot.Child1St = _root;
                newRoot.Child2Nd = newNode;
                _root = newRoot;
                return newNode.Insert(rect);
            }

            {
                var newRoot = new KdNode(this, new Rectangle(0, 0, newW1, newH1));
                RemoveFreeKdNode(newRoot);
                // The added strip sits to the right of the old root after the gap and is exactly
                // as wide as rect.
                var newNode = new KdNode(this, new Rectangle(_root.Frame.Width + 1, 0, rect.Width, newH1));
                newRoot.Child1St = _root;
                newRoot.Child2Nd = newNode;
                _root = newRoot;
                return newNode.Insert(rect);
            }
        }

        internal void AddFreeKdNode(KdNode node) {
            var index = _sortedBySquareList.BinarySearch(node, Comparer);
            // BinarySearch returns the bitwise complement of the insertion point when no node of
            // equal area is present. If one is present, the node goes at the found index.
            if(index < 0)
                index = ~index;
            _sortedBySquareList.Insert(index, node);
        }

        internal void RemoveFreeKdNode(KdNode node) {
            // KdNode does not override Equals, so this removes by reference.
            _sortedBySquareList.Remove(node);
        }

        private KdNode _root;
        private static readonly KdNodeSquareComparer Comparer = new KdNodeSquareComparer();
        private readonly List<KdNode> _sortedBySquareList;
    }

    public class KdNode {
        public Rectangle Frame {
            get { return _frame; }
        }

        public KdNode(KdTree tree, Rectangle frame) {
            _frame = frame;
            _tree = tree;
            // Each new node starts out on the tree's free list.
            _tree.AddFreeKdNode(this);
        }

        public KdNode Insert(Size rect) {
            // If this node is not a leaf, try its children.
            if(Child1St != null && Child2Nd != null) {
                var newNode = Child1St.Insert(rect);
                return newNode ?? Child2Nd.Insert(rect);
            }

            // An occupied leaf never takes a second rectangle.
            if(!_isFree)
                return null;

            if(Frame.Width < rect.Width || Frame.Height < rect.Height)
                return null;

            if(Frame.Width == rect.Width && Frame.Height == rect.Height) {
                _isFree = false;
                _tree.RemoveFreeKdNode(this);
                return this;
            }

            var dw = Frame.Width - rect.Width;
            var dh = Frame.Height - rect.Height;
            // The split runs across the axis with more spare room, so the first child matches rect
            // along that axis and the second child starts one unit past it. Example: frame 100x50
            // with rect 30x20 gives dw 70 and dh 30, so a 30x50 column is split off and a 69x50
            // remainder starts at Left + 31.
            if(dw > dh) {
                Child1St = new KdNode(_tree, new Rectangle(Frame.Left, Frame.Top, rect.Width, Frame.Height));
                Child2Nd = new KdNode(_tree, new Rectangle(Frame.Left + rect.Width + 1, Frame.Top, Frame.Width - rect.Width - 1, Frame.Height));
            } else {
                Child1St = new KdNode(_tree, new Rectangle(Frame.Left, Frame.Top, Frame.Width, rect.Height));
                Child2Nd = new KdNode(_tree, new Rectangle(Frame.Left, Frame.Top + rect.Height + 1, Frame.Width, Frame.Height - rect.Height - 1));
            }

            // This node is now an inner node. Inserting into the first child either fills it
            // exactly or splits it once more on the other axis, so the call ends at a leaf the
            // size of rect. Continuing the example, the 30x50 column splits into 30x20 and 30x29,
            // and the 30x20 leaf is returned.
            _tree.RemoveFreeKdNode(this);
            return Child1St.Insert(rect);
        }


        internal KdNode Child1St;
        internal KdNode Child2Nd;

        private readonly KdTree _tree;
        private readonly Rectangle _frame;
        private bool _isFree = true;
    }
}
