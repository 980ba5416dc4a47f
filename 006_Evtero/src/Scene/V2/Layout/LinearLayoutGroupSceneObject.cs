/*
 * Owns a linear layout group with separate horizontal and vertical settings, and keeps a list of
 * its layout children in the same order as the group's elements. Children added through the add or
 * insert methods enter both lists and then the scene graph. Removing a child looks up its list
 * index and removes the group element at that index. The property map exposes per-axis alignment,
 * strategy, padding, spacing and maximum size by key.
 */
using System.Collections.Generic;
using Evtero.Components;
using Evtero.Layouts;
using Evtero.Layouts.Segments;
using Evtero.Renderers;

namespace Evtero.Scene.V2.Layout
{
	public class LinearLayoutGroupSceneObject : AbstractLayoutGroupSceneObject
	{
        /// <summary>
        /// Mirrors the group's element order, so a list index is also a group element index.
        /// </summary>
        private readonly List<SceneObject> _sceneObjects;
        public readonly LinearLayoutGroup LinearLayoutGroup;

        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
            map.Register<LinearLayoutGroupSceneObject, int>
			(
				"HLayoutAlign",
				(o, v) => o.LinearLayoutGroup.HorizontalAlign = (SegmentAlignMode)v,
				o => (int)o.LinearLayoutGroup.HorizontalAlign
			);

			map.Register<LinearLayoutGroupSceneObject, int>
			(
				"VLayoutAlign",
				(o, v) => o.LinearLayoutGroup.VerticalAlign = (SegmentAlignMode)v,
				o => (int)o.LinearLayoutGroup.VerticalAlign
			);

			// Each axis strategy is picked by its index in the default strategy collection, and
			// the getter returns that strategy's IntType.
			map.Register<LinearLayoutGroupSceneObject, int>
			(
                "HStrategy",
				(o, v) => o.LinearLayoutGroup.HorizontalStrategy = StrategyCollection.DefaultStrategyCollection[v],
				o => o.LinearLayoutGroup.HorizontalStrategy.IntType
			);

			map.Register<LinearLayoutGroupSceneObject, int>
			(
                "VStrategy",
				(o, v) => o.LinearLayoutGroup.VerticalStrategy = StrategyCollection.DefaultStrategyCollection[v],
				o => o.LinearLayoutGroup.VerticalStrategy.IntType
			);

			// Padding is a Size for each axis, while spacing and maximum size below are plain
			// integers for each axis.
			map.Register<LinearLayoutGroupSceneObject, Size>
			(
				"HPadding",
				(o, v) => o.LinearLayoutGroup.HorizontalPadding = v,
				o => o.LinearLayoutGroup.HorizontalPadding
			);

			map.Register<LinearLayoutGroupSceneObject, Size>
			(
                "VPadding",
				(o, v) => o.LinearLayoutGroup.VerticalPadding = v,
				o => o.LinearLayoutGroup.VerticalPadding
			);

			map.Register<LinearLayoutGroupSceneObject, int>
			(
				"HSpacing",
				(o, v) => o.LinearLayoutGroup.HorizontalSpacing = v,
				o => o.LinearLayoutGroup.HorizontalSpacing
			);

			map.Register<LinearLayoutGroupSceneObject, int>
			(
				"VSpacing",
				(o, v) => o.LinearLayoutGroup.VerticalSpacing = v,
				o => o.LinearLayoutGroup.VerticalSpacing
			);

			map.Register<LinearLayoutGroupSceneObject, int>
			(
				"HMaxSize",
				(o, v) => o.LinearLayoutGroup.HorizontalMaxSize = v,
				o => o.LinearLayoutGroup.HorizontalMaxSize
			);

			map.Register<LinearLayoutGroupSceneObject, int>
			(
				"VMaxSize",
				(o, v) => o.LinearLayoutGroup.VerticalMaxSize = v,
				o => o.LinearLayoutGroup.VerticalMaxSize
			);

            return SceneObject.RegisterProperties(map);
        }

        /// <summary>
        /// The base constructor creates the group, and this class keeps a typed reference to that
        /// same object.
        /// </summary>
        public LinearLayoutGroupSceneObject(Game game, AbstractStrategy hStrategy, AbstractStrategy vStrategy)
			: base(game, new LinearLayoutGroup(hStrategy, vStrategy))
        {
            _sceneObjects = new List<SceneObject>(5);
            LinearLayoutGroup = (LinearLayoutGroup) AbstractLayoutGroup;
        }

		protected override void OnChildRemoved(SceneObject node, ComponentRemoveMode mode)
        {
            // A child added by plain AddChild is not in the list, so IndexOf returns -1 and no
            // group element is removed.
            int index = _sceneObjects.IndexOf(node);
            if (index > -1)
            {
                _sceneObjects.RemoveAt(index);
                LinearLayoutGroup.RemoveElementAt(index);
            }
            base.OnChildRemoved(node, mode);
        }

        /// <summary>
        /// Adds to the list and to the group before AddChild, so the new element gets the same
        /// index in both.
        /// </summary>
        public void AddLayoutElementAsChild<T>(T element) where T : SceneObject, ILayoutElementHolder
        {
            _sceneObjects.Add(element);
            LinearLayoutGroup.AddElement(element.LayoutElementInterface);
            AddChild(element);
        }

        public void InsertLayoutElementAsChild<T>(int index, T element) where T : SceneObject, ILayoutElementHolder
        {
            _sceneObjects.Insert(index, element);
            LinearLayoutGroup.InsertElement(index, element.LayoutElementInterface);
            AddChild(element);
        }
	}
}
