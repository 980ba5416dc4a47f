/*
 * Owns a layout group and keeps a list of its layout children in the same order as the group's
 * elements. Children added through the add or insert methods go into both lists and then into the
 * scene graph. Removing a child finds its list index and removes the group element at that same
 * index. The property map exposes alignment, padding, spacing, maximum size and strategy by key.
 */
using System.Collections.Generic;
using Evtero.Components;
using Evtero.Layouts;
using Evtero.Layouts.Elements;
using SegmentAlignMode = Evtero.Layouts.Segments.SegmentAlignMode;
using Evtero.Renderers;

namespace Evtero.Scene.V2.Layout
{
    public class LayoutGroupSceneObject : AbstractLayoutGroupSceneObject
    {
        /// <summary>
        /// Kept index-aligned with the group's element list, and children added by plain AddChild
        /// are not in it.
        /// </summary>
        private readonly List<SceneObject> _sceneObjects;
        public readonly LayoutGroup LayoutGroup;

        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            // Alignment is stored as the enum's integer and cast back to SegmentAlignMode on set.
            map.Register<LayoutGroupSceneObject, int>
			(
                "HLayoutAlign",
				(o, v) => o.LayoutGroup.HorizontalAlign = (SegmentAlignMode)v,
                o => (int)o.LayoutGroup.HorizontalAlign
			);

            map.Register<LayoutGroupSceneObject, int>
            (
                "VLayoutAlign",
                (o, v) => o.LayoutGroup.VerticalAlign = (SegmentAlignMode)v,
                o => (int)o.LayoutGroup.VerticalAlign
            );

            map.Register<LayoutGroupSceneObject, Rectangle>
            (
                "Padding",
                (o, v) => o.LayoutGroup.Padding = v,
                o => o.LayoutGroup.Padding
            );

            map.Register<LayoutGroupSceneObject, Size>
            (
                "Spacing",
                (o, v) => o.LayoutGroup.Spacing = v,
                o => o.LayoutGroup.Spacing
            );

            map.Register<LayoutGroupSceneObject, Size>
            (
                "MaxSize",
                (o, v) => o.LayoutGroup.MaxSize = v,
                o => o.LayoutGroup.MaxSize
            );

            // The integer picks an entry of the default strategy collection, and reading it
            // returns the current strategy's IntType.
            map.Register<LayoutGroupSceneObject, int>
            (
                "Strategy",
				(o, v) => o.LayoutGroup.Strategy = StrategyCollection.DefaultStrategyCollection[v],
                o => o.LayoutGroup.Strategy.IntType
            );

            return SceneObject.RegisterProperties(map);
        }

        public LayoutGroupSceneObject(Game game, AbstractStrategy strategy) : base(game, new LayoutGroup(strategy))
        {
            _sceneObjects = new List<SceneObject>(5);
            LayoutGroup = (LayoutGroup)AbstractLayoutGroup;
        }

        protected override void OnChildRemoved(SceneObject node, ComponentRemoveMode mode)
        {
            // With children A, B and C, removing B gives index 1, and both lists drop entry 1, so
            // C sits at index 1 in each. An index of -1 means the child was never added as a
            // layout element, so only the base handling runs.
            int index = _sceneObjects.IndexOf(node);
            if (index > -1)
            {
                _sceneObjects.RemoveAt(index);
                LayoutGroup.RemoveElementAt(index);
            }
            base.OnChildRemoved(node, mode);
        }

        public void AddLayoutElementAsChild<T>(T element) where T : SceneObject, ILayoutElementHolder
        {
            _sceneObjects.Add(element);
            LayoutGroup.AddElement(element.LayoutElementInterface);
            AddChild(element);
        }

        public void InsertLayoutElementAsChild<T>(int index, T element) where T : SceneObject, ILayoutElementHolder
        {
            // The index must lie between 0 and the list's count, or List.Insert throws before
            // anything changes.
            _sceneObjects.Insert(index, element);
            LayoutGroup.InsertElement(index, element.LayoutElementInterface);
            AddChild(element);
        }
    }
}
