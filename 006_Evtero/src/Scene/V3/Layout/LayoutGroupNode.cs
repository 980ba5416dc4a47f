/*
 * Layout group node that keeps a list of the child nodes whose layout elements are in its
 * LayoutGroup. Each list position matches the element at the same index in the group. Adding or
 * inserting through this class updates the list, the group and the child set together. When a
 * child is removed, its element is found by list index and removed from the group. The property
 * map exposes alignment, padding, spacing, maximum size and strategy, stored as integers where the
 * group uses enums or strategy objects.
 */
using System;
using System.Collections.Generic;
using Evtero.Components;
using Evtero.Layouts;
using Evtero.Layouts.Elements;
using Evtero.Models;
using Evtero.Scene.V3.Widgets;

namespace Evtero.Scene.V3.Layout
{
    public class LayoutGroupNode : AbstractLayoutGroupNode
    {
        public readonly LayoutGroup LayoutGroup;

        /// <summary>
        /// Parallel to the group's element list; both must change at the same indices, or removal
        /// drops the wrong element.
        /// </summary>
        private readonly List<AbstractNode> _nodes;

        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public override PropertyMap GetPropertyMap()
        {
            return LayoutGroupNode.PropertyMap;
        }

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            // The integer is cast straight to SegmentAlignMode, and the getter casts back.
            map.Register<LayoutGroupNode, int>("HLayoutAlign", (o, v) => o.LayoutGroup.HorizontalAlign = (Evtero.Layouts.Segments.SegmentAlignMode)v,
                o => (int)o.LayoutGroup.HorizontalAlign);

            map.Register<LayoutGroupNode, int>("VLayoutAlign", (o, v) => o.LayoutGroup.VerticalAlign = (Evtero.Layouts.Segments.SegmentAlignMode)v,
                o => (int)o.LayoutGroup.VerticalAlign);

            map.Register<LayoutGroupNode, Rectangle>("Padding", (o, v) => o.LayoutGroup.Padding = v,
                o => o.LayoutGroup.Padding);

            map.Register<LayoutGroupNode, Size>("Spacing", (o, v) => o.LayoutGroup.Spacing = v,
                o => o.LayoutGroup.Spacing);

            // The default maximum size is int.MaxValue in both dimensions.
            map.Register<LayoutGroupNode, Size>("MaxSize", (o, v) => o.LayoutGroup.MaxSize = v,
                o => o.LayoutGroup.MaxSize, new Size(int.MaxValue, int.MaxValue));

            // The set value is an index into the default strategy collection, and the getter
            // returns the strategy's IntType.
            map.Register<LayoutGroupNode, int>("Strategy", (o, v) => o.LayoutGroup.Strategy = StrategyCollection.DefaultStrategyCollection[v],
                o=> o.LayoutGroup.Strategy.IntType);
            return AbstractNode.RegisterProperties(map);
        }

        public LayoutGroupNode(Game game, AbstractStrategy strategy, int capacity = 0)
            : base(game, new LayoutGroup(strategy), capacity)
        {
            _nodes = new List<AbstractNode>(5);
            // The cast succeeds because the base constructor was given a new LayoutGroup.
            LayoutGroup = (LayoutGroup)AbstractLayoutGroup;
        }

        protected override void OnChildRemoved(AbstractNode node, ComponentRemoveMode mode)
        {
            // Children added only through AddChild are not in the list, so index is -1 and the
            // group is untouched. Example: with list [A, B, C], removing B finds index 1 and
            // removes group element 1.
            int index = _nodes.IndexOf(node);
            if (index > -1)
            {
                _nodes.RemoveAt(index);
                LayoutGroup.RemoveElementAt(index);
            }
            base.OnChildRemoved(node, mode);
        }

        public void AddLayoutElementAsChild<T>(T element) where T : AbstractNode, ILayoutElementHolder
        {
            // The list and group are updated before the node becomes a child, so both hold the
            // element at the same last index.
            _nodes.Add(element);
            LayoutGroup.AddElement(element.LayoutElementInterface);
            AddChild(element);
        }

        public void InsertLayoutElementAsChild<T>(int index, T element) where T : AbstractNode, ILayoutElementHolder
        {
            // List.Insert throws for an index outside 0..Count before the group is changed.
            _nodes.Insert(index, element);
            LayoutGroup.InsertElement(index, element.LayoutElementInterface);
            AddChild(element);
        }
    }
}
