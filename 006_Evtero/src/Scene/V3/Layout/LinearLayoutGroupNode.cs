/*
 * Puts a LinearLayoutGroup inside a scene node, so that its alignment, strategy, padding, spacing
 * and max-size settings can be read and written as named properties through one static
 * PropertyMap. The node keeps a private list of the child nodes that were added as layout
 * elements, in the same order as the group's elements. Adding or inserting such a child updates
 * the list, then the group, then the child set. Removing a child uses the node's position in that
 * list as the element index in the group, so the two sequences must stay in step.
 */
using System;
using System.Collections.Generic;
using Evtero.Components;
using Evtero.Layouts;
using Evtero.Layouts.Segments;
using OpenTK;

namespace Evtero.Scene.V3.Layout
{
    public class LinearLayoutGroupNode : AbstractLayoutGroupNode
    {
        private readonly List<AbstractNode> _nodes;

        public readonly LinearLayoutGroup LinearLayoutGroup;

        #region Properties

        /// <summary>
        /// Built once when the type is initialised; every instance returns this same map.
        /// </summary>
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        /// <summary>
        /// Registers this class's ten properties and then chains to
        /// AbstractNode.RegisterProperties, so the base properties end up in the same map.
        /// </summary>
        protected static new PropertyMap RegisterProperties(PropertyMap map)
        {
            // Alignment is exchanged as an int and cast to SegmentAlignMode; the default is 0.
            map.Register<LinearLayoutGroupNode, int>(
                "HLayoutAlign",
                (o, v) => o.LinearLayoutGroup.HorizontalAlign = (SegmentAlignMode) v,
                o => (int) o.LinearLayoutGroup.HorizontalAlign,
                0);

            map.Register<LinearLayoutGroupNode, int>(
                "VLayoutAlign",
                (o, v) => o.LinearLayoutGroup.VerticalAlign = (SegmentAlignMode) v,
                o => (int) o.LinearLayoutGroup.VerticalAlign,
                0);

            // The int is an index into StrategyCollection.DefaultStrategyCollection, but reading
            // returns the strategy's IntType. Writing 2 and reading back gives 2 only if that
            // strategy's IntType is 2.
            map.Register<LinearLayoutGroupNode, int>(
                "HStrategy",
                (o, v) => o.LinearLayoutGroup.HorizontalStrategy = StrategyCollection.DefaultStrategyCollection[v],
                o => o.LinearLayoutGroup.HorizontalStrategy.IntType,
                0);

            map.Register<LinearLayoutGroupNode, int>(
                "VStrategy",
                (o, v) => o.LinearLayoutGroup.VerticalStrategy = StrategyCollection.DefaultStrategyCollection[v],
                o => o.LinearLayoutGroup.VerticalStrategy.IntType,
                0);

            map.Register<LinearLayoutGroupNode, Size>(
                "HPadding",
                (o, v) => o.LinearLayoutGroup.HorizontalPadding = v,
                o => o.LinearLayoutGroup.HorizontalPadding, default(Size));

            map.Register<LinearLayoutGroupNode, Size>(
                "VPadding",
                (o, v) => o.LinearLayoutGroup.VerticalPadding = v,
                o => o.LinearLayoutGroup.VerticalPadding, default(Size));

            map.Register<LinearLayoutGroupNode, Int32>(
                "HSpacing",
                (o, v) => o.LinearLayoutGroup.HorizontalSpacing = v,
                o => o.LinearLayoutGroup.HorizontalSpacing,
                0);

            map.Register<LinearLayoutGroupNode, Int32>(
                "VSpacing",
                (o, v) => o.LinearLayoutGroup.VerticalSpacing = v,
                o => o.LinearLayoutGroup.VerticalSpacing,
                0);

            // The default of Int32.MaxValue means that no practical maximum applies.
            map.Register<LinearLayoutGroupNode, Int32>(
                "HMaxSize",
                (o, v) => o.LinearLayoutGroup.HorizontalMaxSize = v,
                o => o.LinearLayoutGroup.HorizontalMaxSize,
                Int32.MaxValue);

            map.Register<LinearLayoutGroupNode, Int32>(
                "VMaxSize",
                (o, v) => o.LinearLayoutGroup.VerticalMaxSize = v,
                o => o.LinearLayoutGroup.VerticalMaxSize,
                Int32.MaxValue);

            return AbstractNode.RegisterProperties(map);
        }

        #endregion

        /// <summary>
        /// The base class receives the new group, and the typed field casts it back from
        /// AbstractLayoutGroup. The list's starting capacity of 5 does not depend on the capacity
        /// argument.
        /// </summary>
        public LinearLayoutGroupNode(Game game, AbstractStrategy hStrategy, AbstractStrategy vStrategy, int capacity = 0)
            : base(game, new LinearLayoutGroup(hStrategy, vStrategy), capacity)
        {
            _nodes = new List<AbstractNode>(5);
            LinearLayoutGroup = (LinearLayoutGroup) AbstractLayoutGroup;
        }

        /// <summary>
        /// A node's list index is its element index in the group. With list [A, B, C], removing B
        /// gives index 1, and RemoveElementAt(1) drops B's element. Children that were not added
        /// through the two methods below are not in the list, so for them only the base handler
        /// runs.
        /// </summary>
        protected override void OnChildRemoved(AbstractNode node, ComponentRemoveMode mode)
        {
            int index = _nodes.IndexOf(node);
            if (index > -1)
            {
                _nodes.RemoveAt(index);
                LinearLayoutGroup.RemoveElementAt(index);
            }

            base.OnChildRemoved(node, mode);
        }

        /// <summary>
        /// Appends to both sequences, so the new element's index equals the node's new list index.
        /// </summary>
        public void AddLayoutElementAsChild<T>(T element) where T : AbstractNode, ILayoutElementHolder
        {
            _nodes.Add(element);
            LinearLayoutGroup.AddElement(element.LayoutElementInterface);
            AddChild(element);
        }

        /// <summary>
        /// List.Insert throws if the index is greater than Count, and it runs before the group
        /// changes, so a bad index leaves both sequences as they were.
        /// </summary>
        public void InsertLayoutElementAsChild<T>(int index, T element) where T : AbstractNode, ILayoutElementHolder
        {
            _nodes.Insert(index, element);
            LinearLayoutGroup.InsertElement(index, element.LayoutElementInterface);
            AddChild(element);
        }
    }
}
