/*
 * A scene node that owns child nodes and drives their lifecycle. A child added to an already
 * initialized node is initialized at once. Removal detaches the child and, depending on the mode,
 * deinitializes or disposes it. Initialize, deinitialize and dispose cascade to every child.
 * Update runs the base update and then updates the active children in SortedChildren order.
 */
using Evtero.Components;
using Evtero.Models;


namespace Evtero.Scene.V3
{
	public class BoneNode : AbstractNode
	{
		private readonly ComponentCollection<AbstractNode> _components;


		public readonly GameComponentCollection<AbstractNode> SortedChildren;


		public BoneNode(Game game, int capacity = 0) : base(game)
		{
			_components = new ComponentCollection<AbstractNode>(capacity);

			SortedChildren = new GameComponentCollection<AbstractNode>(_components);
			_components.ComponentAdded += OnChildAdded;
			_components.ComponentRemoved += OnChildRemoved;
		}


		protected override void OnInitialize()
		{
			base.OnInitialize();

			// The base initializes first here, while OnDeinitialize handles the children before
			// the base, reversing this order.
			var allChildren = _components.All;
			for (int i = 0; i < allChildren.Count; ++i)
			{
				allChildren[i].Initialize();
			}
		}


		protected override void OnDeinitialize()
		{
			var allChildren = _components.All;
			for (int i = 0; i < allChildren.Count; ++i)
			{
				allChildren[i].Deinitialize();
			}

			base.OnDeinitialize();
		}


		public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
		{
			base.Update(time, transformModel, customModels);

			var allChildren = SortedChildren.ActiveComponents;
			var collection = allChildren.Collection;
			for (int i = 0; i < allChildren.Count; i++)
			{
				// Children get this node's TransformModel property, not the transformModel
				// argument.
				collection[i].Update(time, TransformModel, customModels);
			}
		}


		public override System.Collections.Generic.IReadOnlyList<AbstractNode> Children
		{
			get { return _components.All; }
		}


		public void AddChild(AbstractNode child)
		{
			_components.Add(child);
		}


		public void RemoveChild(AbstractNode child, ComponentRemoveMode mode = ComponentRemoveMode.Deinitialize)
		{
			_components.Remove(child, mode);
		}


		public void RemoveAllChilds(ComponentRemoveMode mode = ComponentRemoveMode.Deinitialize)
		{
			_components.RemoveAll(mode);
		}


		protected void OnChildAdded(AbstractNode node)
		{
			// Parent is already set when the child's Initialize runs.
			node.Parent = this;

			// Children added before this node is initialized are only attached, and OnInitialize
			// initializes them later.
			if (IsInitialized)
			{
				node.Initialize();
			}
		}


		protected void OnChildRemoved(AbstractNode node, ComponentRemoveMode mode)
		{
			node.Parent = null;

			// Deinitialize mode deinitializes only if this node is initialized, Dispose mode
			// disposes without a separate deinitialize here, and any other mode just detaches.
			if (IsInitialized && mode == ComponentRemoveMode.Deinitialize)
			{
				node.Deinitialize();
			}

			if (mode == ComponentRemoveMode.Dispose)
			{
				node.Dispose();
			}
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Every child still attached is disposed, whether or not it was initialized.
				var allChildren = _components.All;
				for (int i = 0; i < allChildren.Count; ++i)
				{
					allChildren[i].Dispose();
				}
			}

			base.Dispose(disposing);
		}
	}
}
